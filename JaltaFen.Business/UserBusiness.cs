/*
 * Manages the login session on the user service. Login reads the Windows product name and version
 * from the registry, gets a client id from a native helper, and on success starts a repeating
 * 300-second heartbeat timer. User info is fetched once and cached until logout, which stops and
 * disposes the timer and clears the cache.
 */
using System.Text;
using JaltaFen.ClientLibrary.Services;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using JaltaFen.ClientLibrary.Entities;
using System.Timers;

namespace JaltaFen.Business
{
    public class UserBusiness
    {
        /// <summary>
        /// Created by a successful UserLogin and stopped and disposed by UserLogout.
        /// </summary>
        private Timer HeartbeatTimer;

        /// <summary>
        /// Native export that writes a client identifier into the supplied buffer, which UserLogin
        /// sizes to 128 characters.
        /// </summary>
        [DllImport("SnHelper.dll", CharSet = CharSet.Ansi, SetLastError = false)]
        private static extern int GenerateClientID(StringBuilder sn);

        public UserBusiness(UserService service)
        {
            userService = service;
        }

        private UserService userService;
        private User userInfo;

        /// <summary>
        /// 心跳事件
        /// </summary>
        private void HeartbeatTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            KeepUserSession();
        }

        /// <summary>
        /// 用户是否已登录
        /// </summary>
        public bool IsLogin
        {
            get
            {
                return userService.client.isLogin;
            }
        }

        /// <summary>
        /// 用户会话的Key
        /// </summary>
        public string SessionKey
        {
            get
            {
                return userService.client.sessionKey;
            }
        }


        /// <summary>
        /// 用户登录
        /// </summary>
        /// <param name="username"></param>
        /// <param name="password"></param>
        /// <param name="version"></param>
        /// <returns></returns>
        public bool UserLogin(string username, string password, string version)
        {
            string productName = "";
            string productVersion = "";
            RegistryKey baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Default);
            RegistryKey reg = baseKey.OpenSubKey(@"Software\Microsoft\Windows NT\CurrentVersion");
            // Both values come from the local machine's Windows NT CurrentVersion key on every
            // login.
            productName = reg.GetValue("ProductName").ToString();
            productVersion = reg.GetValue("CurrentVersion").ToString();
            reg.Close();
            baseKey.Close();
            //limit productName length to 20
            if (productName.Length > 20)
            {
                // A 24-character product name keeps only its first 20 characters.
                productName = productName.Substring(0, 20);
            }

            StringBuilder sn = new StringBuilder(128);
            GenerateClientID(sn);
            string clientSN = sn.ToString();
            bool ret = userService.UserLogin(username, password, version, clientSN, productName, productVersion);
            if (ret)
            {
                //登录成功启动心跳线程，
                //300秒的间隔，对服务器发起一次心跳
                HeartbeatTimer = new Timer(300000);
                HeartbeatTimer.AutoReset = true;
                HeartbeatTimer.Elapsed += new ElapsedEventHandler(HeartbeatTimer_Elapsed);
                HeartbeatTimer.Start();
            }
            return ret;
        }

        /// <summary>
        /// 获取用户信息
        /// </summary>
        /// <returns></returns>
        public User GetUserInfo()
        {
            // Only a non-null result is cached, so a failed fetch is retried on the next call;
            // UserLogout clears the cache.
            if (userInfo == null)
            {
                userInfo = userService.GetUserInfo();
            }
            return userInfo;
        }

        public UserExt GetUserInfoExt()
        {
            // Not cached: every call goes to the service.
            return userService.GetUserInfoExt();
        }

        /// <summary>
        /// 用户心跳
        /// </summary>
        public void KeepUserSession()
        {
            userService.KeepUserSession();
        }

        /// <summary>
        /// 用户登出
        /// </summary>
        public void UserLogout()
        {
            // The timer stops before the service logout so no further heartbeat is sent, and
            // userInfo is cleared so the next login fetches fresh data.
            HeartbeatTimer.Stop();
            HeartbeatTimer.Dispose();
            HeartbeatTimer = null;

            userService.UserLogout();
            userInfo = null;
        }

        /// <summary>
        /// 获取最近一次错误
        /// </summary>
        public Error GetLastError
        {
            get
            {
                // Read from the service on each access, so it reflects whichever service call
                // failed most recently.
                return userService.LastError;
            }
        }
    }
}
