using System;
using System.Configuration;
using System.IO;
using System.Xml.Serialization;

namespace JaltaFen.ShareRibbon
{
    /// <summary>
    /// Per-user settings file under the application data folder, shared through DefaultConfig.
    /// </summary>
    public class AppConfiguration
    {
        private static AppConfiguration sharedConfig;
        private Configuration config;

        public static AppConfiguration DefaultConfig
        {
            get
            {
                // Built on first access; later callers share the instance, so Reload or Save
                // affects all of them.
                if (sharedConfig == null)
                {
                    sharedConfig = new AppConfiguration();
                }

                return sharedConfig;
            }
        }

        protected AppConfiguration()
        {
            this.Reload();
        }

        public string ConfigFileDir
        {
            get
            {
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
            if (!File.Exists(file_path))
            {
                // Creates any missing parent folders and does nothing if the folder already
                // exists.
                Directory.CreateDirectory(ConfigFileDir);

                StreamWriter sw = File.CreateText(file_path);
                // A new file holds only an empty configuration root; sections are added later.
                sw.WriteLine("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
                sw.WriteLine("<configuration>");
                sw.WriteLine("</configuration>");
                sw.Close();
            }

            config = ConfigurationManager.OpenExeConfiguration(file_path);
        }

        public void Save()
        {
            this.config.Save();
        }


        public UsersSection UsersSection
        {
            get
            {
                UsersSection section = (UsersSection)config.Sections["UsersSection"];
                // A missing section is added in memory only; it reaches disk when Save is called.
                if (section == null)
                {
                    section = new UsersSection();
                    config.Sections.Add("UsersSection", section);
                }

                return section;
            }
        }

        public string Version
        {
            get
            {
                return "1.5";
            }
        }
    }
}
