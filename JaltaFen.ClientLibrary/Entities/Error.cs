/*
 * Builds an error code and message from an error reply, or, when no XML element is given, a fixed
 * NetworkError code with a message saying the server could not be reached.
 */
using System;
using System.Xml;

namespace JaltaFen.ClientLibrary.Entities
{
    /// <summary>
    /// 对象Error包含响应ERROR的错误代码和错误消息。
    /// </summary>
    public class Error
    {
        /// <summary>
        /// 构造方法：解析返回结果到Error实体类
        /// </summary>
        /// <param name="root">存有error的XMLElement</param>
        public Error(XmlElement root)
        {
            // ParseResponse returns null for an empty or non-XML reply, and that case is reported
            // here as a network failure.
            if (root != null)
            {
                XmlNode xn = null;
                xn = root.GetElementsByTagName("code")[0];
                this.Code = xn.InnerText;
                xn = root.GetElementsByTagName("message")[0];
                this.Message = xn.InnerText;
            }
            else
            {
                this.Code = "NetworkError";
                this.Message = "不能与服务器通讯";
            }
        }

        /// <summary>
        /// 错误代码
        /// </summary>
        public String Code { get; set; }

        /// <summary>
        /// 错误消息
        /// </summary>
        public String Message { get; set; }
    }
}
