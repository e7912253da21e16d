/*
 * Reads an account's login name, total capacity, free space and largest allowed upload size from a
 * user-info element; UserService catches any failure here and returns null instead.
 */
using System;
using System.Xml;

namespace JaltaFen.ClientLibrary.Entities
{
    /// <summary>
    /// 对象User表示一个平台用户,包含用户名和用户容量。
    /// </summary>
    public class User
    {
        /// <summary>
        /// 构造方法：解析返回结果到User实体类
        /// </summary>
        /// <param name="root">存有getUserInfo的XMLElement</param>
        public User(XmlElement root)
        {
            XmlNode node = null;

            node = root.GetElementsByTagName("loginName")[0];
            this.loginName = node.InnerText;

            node = root.GetElementsByTagName("capacity")[0];
            // The three sizes are parsed as signed Int64; all four tags are required and root must
            // not be null, otherwise the lookup or the parse throws.
            this.capacity = Int64.Parse(node.InnerText);

            node = root.GetElementsByTagName("available")[0];
            this.available = Int64.Parse(node.InnerText);

            node = root.GetElementsByTagName("maxFilesize")[0];
            this.maxFilesize = Int64.Parse(node.InnerText);
        }

        /// <summary>
        /// 用户登录名。
        /// </summary>
        public string loginName { get; set; }

        /// <summary>
        /// 总容量。
        /// </summary>
        public Int64 capacity { get; set; }

        /// <summary>
        /// 可用空间。
        /// </summary>
        public Int64 available { get; set; }

        /// <summary>
        /// 最大支持上传文件大小。
        /// </summary>
        public Int64 maxFilesize { get; set; }
    }
}
