/*
 * Reads up to four icon image URLs from an icon element, each optional, and the constructor leaves
 * every property a string, empty when the element or its tag is missing.
 */
using System.Xml;

namespace JaltaFen.ClientLibrary.Entities
{
    /// <summary>
    /// 对象Icon文件图标
    /// </summary>
    public class Icon
    {
        /// <summary>
        /// 构造方法：解析返回结果到Icon实体类
        /// </summary>
        /// <param name="root">存有Icon的XMLElement</param>
        public Icon(XmlElement root)
        {
            // Defaults are set before the null check so that a null root still yields four empty
            // strings rather than nulls.
            this.smallUrl = "";
            this.mediumUrl = "";
            this.largeUrl = "";
            this.max = "";

            if (root == null)
                return;

            XmlNode node = null;

            // Each tag is looked up independently, so a reply carrying only smallUrl leaves the
            // other three as empty strings.
            node = root.GetElementsByTagName("smallUrl")[0];
            if (node != null)
            {
                this.smallUrl = node.InnerText;
            }

            node = root.GetElementsByTagName("mediumUrl")[0];
            if (node != null)
            {
                this.mediumUrl = node.InnerText;
            }

            node = root.GetElementsByTagName("largeUrl")[0];
            if (node != null)
            {
                this.largeUrl = node.InnerText;
            }

            node = root.GetElementsByTagName("max")[0];
            if (node != null)
            {
                this.max = node.InnerText;
            }
        }

        /// <summary>
        /// 小图,X100大小下载地址,无小图时为空
        /// </summary>
        public string smallUrl { get; set; }

        /// <summary>
        /// 中图下载地址,无中图时为空
        /// </summary>
        public string mediumUrl { get; set; }

        /// <summary>
        /// 大图下载地址,无大图时为空
        /// </summary>
        public string largeUrl { get; set; }

        /// <summary>
        /// 原始图片
        /// </summary>
        public string max { get; set; }
    }
}
