using System;
using System.Net;
using System.Net.Sockets;
using JaltaFen.Business;
using JaltaFen.CloudServer;
using Xunit;

namespace JaltaFen.Tests
{
    /// <summary>
    /// Starts the stand-in cloud service (stubs/CloudServer) in this process once, on a free loopback port,
    /// and points JALTAFEN_API_HOST/PORT at it; call Ensure before BusinessManager is first touched, since its
    /// client is made once. Tests that use BusinessManager's shared session go in the "CloudServer" collection.
    /// </summary>
    internal static class CloudServerFixture
    {
        public const string Host = "127.0.0.1";
        // The first user of stubs/CloudServer/users.xml; other@mail.example has no microblog account bound and "PASS&WORD+1" as password.
        public const string UserName = "user@mail.example";
        public const string Password = "PASSWORD";
        public static readonly int Port;

        static CloudServerFixture()
        {
            TestEnvironment.Ensure();
            Port = FreePort();
            new Server(Port).Start();
            Environment.SetEnvironmentVariable("JALTAFEN_API_HOST", Host);
            Environment.SetEnvironmentVariable("JALTAFEN_API_PORT", Port.ToString());
        }

        /// <summary>Runs the static constructor.</summary>
        public static void Ensure()
        {
        }

        /// <summary>Logs BusinessManager's client in as UserName unless it is logged in.</summary>
        public static void LogIn()
        {
            Ensure();
            if (!BusinessManager.UserBusiness.IsLogin)
            {
                Assert.True(BusinessManager.UserBusiness.UserLogin(UserName, Password, "1.5"));
            }
        }

        /// <summary>A loopback port that nothing listens on.</summary>
        public static int FreePort()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }
    }

    [CollectionDefinition("CloudServer")]
    public class CloudServerCollection
    {
    }
}
