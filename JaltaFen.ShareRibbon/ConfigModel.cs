/*
 * Defines configuration elements and collections that store upload records for local files and
 * recently opened file records through System.Configuration. UploadFileCollection keys its
 * UploadFileElement entries by LocalPath, and RecentFileCollection keys its RecentFileElement
 * entries by FileID. Both replace an entry with the same key by removing it before adding the new
 * one. The configuration framework calls CreateNewElement and GetElementKey while it loads or
 * builds each collection.
 */
using System;
using System.Configuration;

namespace JaltaFen.ShareRibbon
{
    /// <summary>
    /// Each property reads and writes the base element's value store under its attribute name and
    /// casts the stored object back to the declared type.
    /// </summary>
    public class UploadFileElement : ConfigurationElement
    {
        /// <summary>
        /// 本地完整路径
        /// </summary>
        [ConfigurationProperty("LocalPath", IsKey = true)]
        public string LocalPath
        {
            get { return (string)base["LocalPath"]; }
            set { base["LocalPath"] = value; }
        }

        /// <summary>
        /// 文件夹ID
        /// </summary>
        [ConfigurationProperty("FolderID")]
        public long FolderID
        {
            get { return (long)(base["FolderID"]); }
            set { base["FolderID"] = value; }
        }

        /// <summary>
        /// 文件ID
        /// </summary>
        [ConfigurationProperty("FileID")]
        public ulong FileID
        {
            get { return (ulong)(base["FileID"]); }
            set { base["FileID"] = value; }
        }

        /// <summary>
        /// 文件夹全路径
        /// </summary>
        [ConfigurationProperty("FolderPath")]
        public string FolderPath
        {
            get { return (string)base["FolderPath"]; }
            set { base["FolderPath"] = value; }
        }

        /// <summary>
        /// 上次上传过的日期
        /// </summary>
        [ConfigurationProperty("LastDate")]
        public DateTime LastDate
        {
            get { return (DateTime)(base["LastDate"]); }
            set { base["LastDate"] = value; }
        }
    }

    /// <summary>
    /// BasicMap means entries are written as plain add elements, with no clear or remove directives
    /// in the stored XML.
    /// </summary>
    [ConfigurationCollection(typeof(UploadFileElement), CollectionType = ConfigurationElementCollectionType.BasicMap)]
    public class UploadFileCollection : ConfigurationElementCollection
    {
        protected override ConfigurationElement CreateNewElement()
        {
            return new UploadFileElement();
        }

        protected override object GetElementKey(ConfigurationElement element)
        {
            // This key is what BaseGet and BaseRemove look up in the indexer below.
            return ((UploadFileElement)element).LocalPath;
        }

        /// <summary>
        /// 未上传过的路径返回null
        /// </summary>
        public UploadFileElement this[string localPath]
        {
            get
            {
                return (UploadFileElement)base.BaseGet(localPath);
            }

            set
            {
                // The old entry is found under the localPath argument, but BaseAdd files the new
                // entry under value.LocalPath. If the two differ, the record under localPath is
                // dropped and value is stored under its own path.
                var record = this.BaseGet(localPath);
                if (record != null)
                {
                    BaseRemove(localPath);
                }
                BaseAdd(value);
            }
        }
    }

    /// <summary>
    /// IComparable lets a list of these records be sorted by LastDate.
    /// </summary>
    public class RecentFileElement : ConfigurationElement, IComparable
    {
        /// <summary>
        /// 文件ID
        /// </summary>
        [ConfigurationProperty("FileID")]
        public ulong FileID
        {
            get { return (ulong)base["FileID"]; }
            set { base["FileID"] = value; }
        }

        /// <summary>
        /// 文件Name
        /// </summary>
        [ConfigurationProperty("FileName")]
        public string FileName
        {
            get { return (string)base["FileName"]; }
            set { base["FileName"] = value; }
        }

        /// <summary>
        /// 上次上传过的日期
        /// </summary>
        [ConfigurationProperty("LastDate")]
        public DateTime LastDate
        {
            get { return (DateTime)(base["LastDate"]); }
            set { base["LastDate"] = value; }
        }

        /// <summary>
        /// 文件所在文件夹的完整路径
        /// </summary>
        [ConfigurationProperty("FolderPath")]
        public string FolderPath
        {
            get { return (string)base["FolderPath"]; }
            set { base["FolderPath"] = value; }
        }

        /// <summary>
        /// 文件所在文件夹的ID
        /// </summary>
        [ConfigurationProperty("FolderID")]
        public long FolderID
        {
            get { return (long)(base["FolderID"]); }
            set { base["FolderID"] = value; }
        }

        public int CompareTo(object obj)
        {
            RecentFileElement p = (RecentFileElement)obj;
            // The other record's date is compared to this one, which reverses the usual order. If
            // this LastDate is later, the result is negative, so sorting puts the newest record
            // first. A null or non-RecentFileElement argument throws.
            return p.LastDate.CompareTo(this.LastDate);
        }

    }

    [ConfigurationCollection(typeof(RecentFileElement), CollectionType = ConfigurationElementCollectionType.BasicMap)]
    public class RecentFileCollection : ConfigurationElementCollection
    {
        protected override ConfigurationElement CreateNewElement()
        {
            return new RecentFileElement();
        }

        protected override object GetElementKey(ConfigurationElement element)
        {
            // The key is a boxed ulong, so lookups must also pass a ulong to compare equal.
            return ((RecentFileElement)element).FileID;
        }

        /// <summary>
        /// 添加最近打开的文件，同一文件ID的记录被替换
        /// </summary>
        public void Add(RecentFileElement element)
        {
            // Passing element.FileID keeps the lookup key the same type as the key from
            // GetElementKey.
            if (this.BaseGet(element.FileID) != null)
            {
                BaseRemove(element.FileID);
            }
            BaseAdd(element);
        }
    }
}
