/*
 * Fills a folder record from a folder XML element, where the id, name, creation date and revision
 * are required. The icon and the contained file list are built from their first matching
 * descendants. Unlike File, it dereferences root at once, so the element must not be null.
 */
using System;
using System.Xml;

namespace JaltaFen.ClientLibrary.Entities
{
    /// <summary>
    /// 对象Folder文件目录树。包含文件夹序号、文件夹名和子文件夹列表等信息
    /// </summary>
    public class Folder
    {
        /// <summary>
        /// 构造方法：解析返回结果到Folder实体类
        /// </summary>
        /// <param name="root">存有Folder的XMLElement</param>
        public Folder(XmlElement root)
        {
            XmlNode node = null;

            node = root.GetElementsByTagName("id")[0];
            // Folder ids are parsed as signed Int64, while File parses file ids as unsigned.
            this.id = Int64.Parse(node.InnerText);

            node = root.GetElementsByTagName("name")[0];
            this.name = node.InnerText;

            node = root.GetElementsByTagName("createDate")[0];
            this.createDate = node.InnerText;

            node = root.GetElementsByTagName("rev")[0];
            this.rev = UInt64.Parse(node.InnerText);

            XmlElement nodeElement = null;

            nodeElement = (XmlElement)root.GetElementsByTagName("icon")[0];
            this.icon = new Icon(nodeElement);

            // FileList receives null when no fileList tag exists; the icon lookup above likewise
            // passes null, which Icon turns into empty URLs.
            nodeElement = (XmlElement)root.GetElementsByTagName("fileList")[0];
            this.fileList = new FileList(nodeElement);
        }

        /// <summary>
        /// 数据库生成id,系统中的每一个文件夹都有一个唯一的标识号，可用于上传文件、创建下级目录、删除目录、获取目录大小等操作
        /// </summary>
        public Int64 id { get; set; }

        /// <summary>
        /// 文件夹名字
        /// </summary>
        public string name { get; set; }

        /// <summary>
        /// 创建时间按照ISO8601格式给出
        /// </summary>
        public string createDate { get; set; }

        /// <summary>
        /// 文件夹图标
        /// </summary>
        public Icon icon { get; set; }

        /// <summary>
        /// 文件夹下文件列表
        /// </summary>
        public FileList fileList { get; set; }

        /// <summary>
        /// 版本定义, 为数字型数据，版本自动递增,针对版本号和修改目录的操作.
        /// </summary>
        public UInt64 rev { get; set; }
    }
}
