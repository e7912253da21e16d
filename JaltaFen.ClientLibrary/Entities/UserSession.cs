/*
 * Parses a login reply into the login name, session key, session secret and keep-alive interval.
 * UserLogin copies the key, secret and interval onto the shared RESTClient and treats any
 * exception from this constructor as a failed login.
 */
using System;
using System.Xml;

namespace JaltaFen.ClientLibrary.Entities
{
    /// <summary>
    /// 对象UserSession表示用户根据用户名和密码获取的会话Session，
    /// </summary>
    public class UserSession
    {
        /// <summary>
        /// 构造方法：解析返回结果到UserSession实体类
        /// </summary>
        /// <param name="root">存有UserSession的XMLElement</param>
        public UserSession(XmlElement root)
        {
            XmlNode node = null;

            node = root.GetElementsByTagName("loginName")[0];
            this.loginName = node.InnerText;

            node = root.GetElementsByTagName("sessionKey")[0];
            this.sessionKey = node.InnerText;

            node = root.GetElementsByTagName("sessionSecret")[0];
            this.sessionSecret = node.InnerText;

            node = root.GetElementsByTagName("keepAlive")[0];
            // Every tag is required, and keepAlive must parse as a non-negative 32-bit integer or
            // the constructor throws.
            this.keepAlive = UInt32.Parse(node.InnerText);
        }

        public string loginName { get; set; }

        /// <summary>
        /// 用户登录后返回的sessionKey
        /// </summary>
        public string sessionKey { get; set; }

        /// <summary>
        /// 用户登录后返回的sessionSecret
        /// </summary>
        public string sessionSecret { get; set; }

        /// <summary>
        /// 客户端需要每隔keepAlive秒调用keepUserSession.action保持会话
        /// </summary>
        public UInt32 keepAlive { get; set; }
    }
}
