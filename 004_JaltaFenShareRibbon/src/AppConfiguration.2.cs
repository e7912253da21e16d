using System.Configuration;

namespace JaltaFen.ShareRibbon
{
    public class UsersSection : ConfigurationSection
    {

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


        [ConfigurationProperty("IsAutoCheckVersion", DefaultValue = true)]
        public bool IsAutoCheckVersion
        {
            get { return (bool)this["IsAutoCheckVersion"]; }
            set { this["IsAutoCheckVersion"] = value; }
        }

    }

    [ConfigurationCollection(typeof(UserRecordElement), CollectionType = ConfigurationElementCollectionType.BasicMap)]
    public class UsersCollection : ConfigurationElementCollection
    {

        protected override ConfigurationElement CreateNewElement()
        {
            return new UserRecordElement();
        }

        protected override object GetElementKey(ConfigurationElement element)
        {
            return ((UserRecordElement)element).UserName;
        }

        public UserRecordElement this[string userName]
        {
            get
            {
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
