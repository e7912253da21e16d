/*
 * Keeps one static REST client for the process and builds the user, file and application business
 * objects on it when first asked for, so every caller shares that client and the same three
 * instances.
 */
using System;
using JaltaFen.ClientLibrary.Services;
using JaltaFen.ClientLibrary;

namespace JaltaFen.Business
{
    /// <summary>
    /// Business层实体
    /// access_token 和 secret 申请得到，调试使用时，请使用实际发放的key、secret
    /// </summary>
    public class BusinessManager
    {

        /// <summary>
        /// Host and port come from environment variables when they are set and fall back to
        /// built-in defaults otherwise; a port value that is not an integer makes int.Parse throw
        /// during static initialisation, so the first use of the class fails with a
        /// TypeInitializationException.
        /// </summary>
        private static RESTClient Client = new RESTClient("YOUR_APP_KEY",
                                                "YOUR_APP_SECRET",
                                                Environment.GetEnvironmentVariable("JALTAFEN_API_HOST") ?? "api.service.example",
                                                int.Parse(Environment.GetEnvironmentVariable("JALTAFEN_API_PORT") ?? "80"));
        /// <summary>
        /// Records which add-in type hosts the library; until it is set it holds 0, which matches
        /// no named ApplicationType value.
        /// </summary>
        public static ApplicationType AddInType { get; set; }
        
        private static UserBusiness userBusiness = null;
        public static UserBusiness UserBusiness
        {
            get
            {
                // Built on first access and reused afterwards; the file and application properties
                // follow the same pattern.
                if (userBusiness == null)
                {
                    userBusiness = BusinessFactory.GetUserBusiness(ServiceFactory.GetUserService(Client));
                }
                return userBusiness;
            }
        }

        private static FileBusiness fileBusiness = null;
        public static FileBusiness FileBusiness
        {
            get
            {
                if (fileBusiness == null)
                {
                    fileBusiness = BusinessFactory.GetFileBusiness(ServiceFactory.GetFileService(Client));
                }
                return fileBusiness;
            }
        }
        private static ApplicationBusiness applicationBusiness = null;
        public static ApplicationBusiness ApplicationBusiness
        {
            get
            {
                if (applicationBusiness == null)
                {
                    applicationBusiness = BusinessFactory.GetApplicationBusiness(ServiceFactory.GetApplicationService(Client));
                }
                return applicationBusiness;
            }
        }
        
    }
}
