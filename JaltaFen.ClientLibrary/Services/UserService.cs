/*
 * Manages the login session on the shared RESTClient. UserLogin signs with the credentials and, on
 * success, stores the session key, secret and keep-alive interval on the client, while later calls
 * sign with the action and method instead. UserLogout sends the logout request and then clears
 * that state whatever the server replied. Failures of login and of the user-info calls are
 * recorded in LastError, which these methods overwrite only on a later failure.
 */
using System.Xml;
using System.Collections.Specialized;
using JaltaFen.ClientLibrary.Command;
using JaltaFen.ClientLibrary.Entities;

namespace JaltaFen.ClientLibrary.Services
{
    /// <summary>
    /// 用户相关操作的服务
    /// </summary>
    public class UserService:RESTService
    {
        public UserService(RESTClient client) : base(client) { }

        /// <summary>
        /// Built from the error reply, or as NetworkError when no element came back; successful
        /// calls leave it untouched, so it may describe an older failure.
        /// </summary>
        public Error LastError { get; set; }

        /// <summary>
        /// 用户登陆
        /// </summary>
        /// <param name="username">用户名</param>
        /// <param name="password">用户密码</param>
        /// <param name="version">版本号</param>
        /// <param name="clientSN"></param>
        /// <param name="osFamily"></param>
        /// <param name="osVersion"></param>
        /// <returns>是否登录成功</returns>
        public bool UserLogin(string username, string password, string version, string clientSN, string osFamily, string osVersion)
        {
            // Empty credentials return false before any request is sent, without touching
            // LastError.
            if (username.Length <= 0 || password.Length <= 0)
            {
                return false;
            }

            //构造GET命令action
            RESTGetCommand command = new RESTGetCommand();
            command.action = "userLogin.action";
            command.parameters.Add("loginName", username);
            command.parameters.Add("password", password);
            command.parameters.Add("version", version);
            command.parameters.Add("clientType", "TELEOFFICE");
            command.parameters.Add("clientSn", clientSN);
            command.parameters.Add("osFamily", osFamily);
            command.parameters.Add("osVersion", osVersion);

            // Login signs with the credentials rather than with the action and method the other
            // calls use.
            NameValueCollection headers = client.CreateAppSignatureHeaders(username, password);
            XmlElement element = (XmlElement)client.ExecCommand(command, headers);

            if (!command.isExecSucceed)
            {
               LastError = new Error(element);
               return command.isExecSucceed;
            }
            //构造UserSession实体类
            try
            {
                // isLogin is raised first so that an exception from parsing the session resets it
                // to false; in that case the key, secret and interval keep their previous values.
                this.client.isLogin = true;
                UserSession session = new UserSession(element);
                this.client.sessionKey = session.sessionKey;
                this.client.sessionSecret = session.sessionSecret;
                this.client.keepAlive = session.keepAlive;
            }
            catch
            {
                this.client.isLogin = false;
            }
            return this.client.isLogin;
        }

        /// <summary>
        /// 获取当前登录的用户名以及用户容量,该方法用于测试当前会话的有效性。
        /// </summary>
        /// <returns></returns>
        public User GetUserInfo()
        {
            RESTGetCommand command = new RESTGetCommand();
            command.action = "getUserInfo.action";
            NameValueCollection headers = client.CreateSignatureHeaders(command.action, command.method);
            XmlElement element = (XmlElement)client.ExecCommand(command, headers);

            if (!command.isExecSucceed)
            {
                // element may be null here, which Error reports as a network failure.
                LastError = new Error(element);
                return null;
            }

            //构造User实体类
            User user=null;

            // A success reply missing a required tag yields null without setting LastError.
            try
            {
                user = new User(element);
            }
            catch
            {
            }
            return user;
        }

        /// <summary>
        /// 获取当前登录的用户名以及用户容量,该方法用于测试当前会话的有效性。
        /// </summary>
        /// <returns></returns>
        public UserExt GetUserInfoExt()
        {
            RESTGetCommand command = new RESTGetCommand();
            command.action = "getUserInfoExt.action";
            NameValueCollection headers = client.CreateSignatureHeaders(command.action, command.method);
            XmlElement element = (XmlElement)client.ExecCommand(command, headers);

            if (!command.isExecSucceed)
            {
                LastError = new Error(element);
                return null;
            }

            //构造UserExt实体类
            UserExt user = null;

            // As in GetUserInfo, a parse failure returns null and leaves LastError unchanged.
            try
            {
                user = new UserExt(element);
            }
            catch
            {
            }
            return user;
        }

        /// <summary>
        /// 保持用户认证Session连接
        /// </summary>
        public void KeepUserSession()
        {
            RESTGetCommand command = new RESTGetCommand();
            command.action = "keepUserSession.action";

            NameValueCollection headers = client.CreateSignatureHeaders(command.action, command.method);

            // The result is not checked, so a failed keep-alive is neither reported nor recorded
            // in LastError.
            client.ExecCommand(command, headers);
        }

        /// <summary>
        /// 用户注销
        /// </summary>
        public void UserLogout()
        {
            RESTGetCommand command = new RESTGetCommand();
            command.action = "userLogout.action";

            NameValueCollection headers = client.CreateSignatureHeaders(command.action, command.method);

            client.ExecCommand(command, headers);

            // Local session state is cleared even if the logout request failed, so the client
            // reads as logged out either way.
            this.client.isLogin = false;
            this.client.sessionKey = null;
            this.client.sessionSecret = null;
            this.client.keepAlive = 0;
        }
    }
}
