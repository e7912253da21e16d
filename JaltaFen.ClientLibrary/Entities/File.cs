/*
 * Fills a file record from a file XML element by reading one child value per property, with ids,
 * sizes and revisions parsed as unsigned numbers. A null element leaves every property at its
 * default, and only mediaType may be absent. The icon and media attributes are always built, from
 * a null element when their tags are missing.
 */
using System;
using System.Xml;

namespace JaltaFen.ClientLibrary.Entities
{
    /// <summary>
    /// 对象File文件，包含每个文件的文件名和文件唯一ID等信息
    /// </summary>
    public class File
    {
        /// <summary>
        /// 构造方法：解析返回结果到File实体类
        /// </summary>
        /// <param name="root">存有File的XMLElement</param>
        public File(XmlElement root)
        {
            if (root == null)
                return;

            XmlNode node = null;

            // GetElementsByTagName searches at any depth, and [0] takes the first match in
            // document order; a missing tag gives null here so InnerText throws, as does
            // UInt64.Parse on a negative or non-numeric value.
            node = root.GetElementsByTagName("id")[0];
            this.id = UInt64.Parse(node.InnerText);

            node = root.GetElementsByTagName("name")[0];
            this.name = node.InnerText;

            node = root.GetElementsByTagName("size")[0];
            this.size = UInt64.Parse(node.InnerText);

            node = root.GetElementsByTagName("md5")[0];
            this.md5 = node.InnerText;

            node = root.GetElementsByTagName("createDate")[0];
            this.createDate = node.InnerText;

            node = root.GetElementsByTagName("mediaType")[0];
            // mediaType is optional and stays 0, the plain-file value, when the tag is absent.
            if (node != null)
            {
                this.mediaType = UInt32.Parse(node.InnerText);
            }

            node = root.GetElementsByTagName("rev")[0];
            this.rev = UInt64.Parse(node.InnerText);

            XmlElement nodeElement = null;

            // Casting a null match gives null, so MediaAttr and Icon receive null when their tags
            // are missing.
            nodeElement = (XmlElement)root.GetElementsByTagName("mediaAttr")[0];
            this.mediaAttr = new MediaAttr(nodeElement);

            nodeElement = (XmlElement)root.GetElementsByTagName("icon")[0];
            this.icon = new Icon(nodeElement);
        }

        /// <summary>
        /// 唯一ID，系统中的每一个文件都有一个唯一的标识号，可用于下载，删除，重命名等操作
        /// </summary>
        public UInt64 id { get; set; }

        /// <summary>
        /// 文件名
        /// </summary>
        public string name { get; set; }

        /// <summary>
        /// 文件大小，字节数
        /// </summary>
        public UInt64 size { get; set; }

        /// <summary>
        /// 文件的md5
        /// </summary>
        public string md5 { get; set; }

        /// <summary>
        /// 创建时间按照ISO8601格式给出
        /// </summary>
        public string createDate { get; set; }

        /// <summary>
        /// 媒体类型编号, 媒体类型编号如表3所示
        /// 0     普通文件
        /// 200 图片
        /// 301 视频
        /// 400 音频
        /// </summary>
        public uint mediaType { get; set; }

        /// <summary>
        /// 文件图标
        /// </summary>
        public Icon icon { get; set; }

        /// <summary>
        /// 文件多媒体属性
        /// </summary>
        public MediaAttr mediaAttr { get; set; }

        /// <summary>
        /// 版本定义,整数型数据，版本自动递增,针对版本号和缩略图的操作
        /// </summary>
        public UInt64 rev { get; set; }
    }
}
