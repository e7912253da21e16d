/*
 * Keeps this add-in's per-user settings in an XML configuration file under the user's application
 * data folder, and defines the element and collection types that make up its sections.
 * DefaultConfig creates one shared instance on first use, and its constructor calls Reload. Reload
 * writes a minimal file if none exists, then opens a Configuration from that path. Section reads
 * go through that Configuration object, and a missing UsersSection is added in memory. Nothing
 * reaches disk until Save is called.
 */
using System;
using System.Configuration;
using System.IO;
using System.Xml.Serialization;

namespace JaltaFen.ShareRibbon
{
    public class AppConfiguration
    {
        /// <summary>
        /// Shared instance, created on the first read of DefaultConfig and then reused for the rest
        /// of the process.
        /// </summary>
        private static AppConfiguration sharedConfig;
        /// <summary>
        /// Set by Reload and replaced on each call, so changes that were not saved are lost when
        /// Reload runs again.
        /// </summary>
        private Configuration config;

        public static AppConfiguration DefaultConfig
        {
            get
            {
                if (sharedConfig == null)
                {
                    sharedConfig = new AppConfiguration();
                }

                return sharedConfig;
            }
        }

        /// <summary>
        /// Protected, so outside code gets the instance from DefaultConfig. The file is loaded at
        /// once, so config is ready before any section is read.
        /// </summary>
        protected AppConfiguration()
        {
            this.Reload();
        }

        public string ConfigFileDir
        {
            get
            {
                // The result ends with a backslash, and ConfigFilePath depends on that because it
                // appends the file name with no separator.
                return string.Format("{0}\\\\{1}",
                    Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                    @"JaltaFen\OfficeAddIn\");
            }
        }

        public string ConfigFilePath
        {
            get
            {
                return string.Format("{0}{1}", ConfigFileDir, @"App.config");
            }
        }

        public void Reload()
        {
            string file_path = this.ConfigFilePath;
            // On first run a minimal document with an empty configuration root is written, so the
            // open below has a well-formed file to parse.
            if (!File.Exists(file_path))
            {
                // Creates every missing folder on the path, and does nothing if they already
                // exist.
                Directory.CreateDirectory(ConfigFileDir);

                StreamWriter sw = File.CreateText(file_path);
                sw.WriteLine("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
                sw.WriteLine("<configuration>");
                sw.WriteLine("</configuration>");
                // Closing flushes the three lines and releases the file handle before the
                // configuration system reads the file.
                sw.Close();
            }

            // Replaces any earlier Configuration object, so section objects fetched before this
            // call belong to the old one.
            config = ConfigurationManager.OpenExeConfiguration(file_path);
        }

        public void Save()
        {
            // Full mode writes every property, including ones still at their default values.
            this.config.Save(ConfigurationSaveMode.Full);
        }


        public UsersSection UsersSection
        {
            get
            {
                // The lookup gives null when the file has no section of this name, as with the
                // freshly written empty file.
                UsersSection section = (UsersSection)config.Sections["UsersSection"];
                if (section == null)
                {
                    section = new UsersSection();
                    // The new section is registered on config and written out on the next Save.
                    // Without a Save it exists only in memory.
                    config.Sections.Add("UsersSection", section);
                }

                return section;
            }
        }

        public string Version
        {
            get
            {
                // A fixed constant compiled into the code; it is never read from the file.
                return "1.5";
            }
        }
    }

    public class UsersSection : ConfigurationSection
    {

        /// <summary>
        /// Marked as the default collection, so record elements sit directly inside the section
        /// element instead of under a wrapping Users element.
        /// </summary>
        [ConfigurationProperty("Users", IsDefaultCollection = true)]
        public UsersCollection Users
        {
            get
            {
                return (UsersCollection)base["Users"];
            }
        }

        [ConfigurationProperty("User")]
        public UserElement User
        {
            get
            {
                // If the stored value is null, an empty element is created and stored back, so
                // later reads return that same object.
                var u = (UserElement)base["User"];
                if (u==null)
                {
                    u=new UserElement();
                    base["User"] = u;
                }
                return u;
            }
            
        }

    }

    public class UserElement : ConfigurationElement
    {

        [ConfigurationProperty("UserName")]
        public string UserName
        {
            get { return (string)base["UserName"]; }
            set { base["UserName"] = value; }
        }

        [ConfigurationProperty("Password")]
        public string Password
        {
            get { return (string)base["Password"]; }
            set { base["Password"] = value; }
        }



        [ConfigurationProperty("IsAutoLogin")]
        public bool IsAutoLogin
        {
            get { return (bool)this["IsAutoLogin"]; }
            set { this["IsAutoLogin"] = value; }
        }


        /// <summary>
        /// With this default, a missing attribute reads as true, so version checks stay on unless
        /// the setting is saved as false.
        /// </summary>
        [ConfigurationProperty("IsAutoCheckVersion", DefaultValue = true)]
        public bool IsAutoCheckVersion
        {
            get { return (bool)this["IsAutoCheckVersion"]; }
            set { this["IsAutoCheckVersion"] = value; }
        }

    }

    /// <summary>
    /// BasicMap collection whose entries are keyed by the UserName that GetElementKey returns.
    /// </summary>
    [ConfigurationCollection(typeof(UserRecordElement), CollectionType = ConfigurationElementCollectionType.BasicMap)]
    public class UsersCollection : ConfigurationElementCollection
    {

        protected override ConfigurationElement CreateNewElement()
        {
            return new UserRecordElement();
        }

        protected override object GetElementKey(ConfigurationElement element)
        {
            // The collection's key is the record's UserName. The indexer's setter relies on this,
            // because new entries are stored under this key.
            return ((UserRecordElement)element).UserName;
        }

        public UserRecordElement this[string userName]
        {
            get
            {
                // Reading an unknown name is not a pure lookup. It creates an empty record with
                // that name and adds it, so later reads return the same object and the next Save
                // writes the record out.
                var element = (UserRecordElement)base.BaseGet(userName);
                if (element == null)
                {
                    element = new UserRecordElement();
                    element.UserName = userName;
                    this.BaseAdd(element);
                }
                return element;
            }

            set
            {

                // The old entry is found by the index argument, but the new one is stored under
                // value.UserName. For example, this["ann"] = a record named "bob" removes ann and
                // adds bob.
                var record = this.BaseGet(userName);
                if (record != null)
                {
                    BaseRemove(userName);
                }
                BaseAdd(value);

            }
        }
    }

    public class UserRecordElement : ConfigurationElement
    {
        /// <summary>
        /// IsKey marks this attribute as the identity of the record inside UsersCollection.
        /// </summary>
        [ConfigurationProperty("UserName", IsKey = true)]
        public string UserName
        {
            get
            {
                return (string)base["UserName"];
            }
            set
            {
                base["UserName"] = value;
            }
        }

        [ConfigurationProperty("DefaultFolder")]
        public string DefaultFolder
        {
            get
            {
                return (string)base["DefaultFolder"];
            }
            set
            {
                base["DefaultFolder"] = value;
            }
        }

        /// <summary>
        /// A record with no IsUseDefault attribute reads as false.
        /// </summary>
        [ConfigurationProperty("IsUseDefault", DefaultValue=false)]
        public bool IsUseDefault
        {
            get
            {
                return (bool)base["IsUseDefault"];
            }
            set
            {
                base["IsUseDefault"] = value;
            }
        }

        [ConfigurationProperty("UploadFiles")]
        public UploadFileCollection UploadFiles
        {
            get
            {
                return (UploadFileCollection)base["UploadFiles"];
            }
            set
            {
                base["UploadFiles"] = value;
            }
        }

        [ConfigurationProperty("RecentFiles")]
        public RecentFileCollection RecentFiles
        {
            get
            {
                return (RecentFileCollection)base["RecentFiles"];
            }
            set
            {
                base["RecentFiles"] = value;
            }
        }
    }
}
