using JaltaFen.ClientLibrary.Services;

namespace JaltaFen.ClientLibrary
{
    /// <summary>
    /// Each call returns a new service bound to the given client, so services made from one client
    /// share its session state.
    /// </summary>
    public class ServiceFactory
    {
        public static UserService GetUserService(RESTClient client)
        {
            UserService service = new UserService(client);
            return service;
        }

        public static FileService GetFileService(RESTClient client)
        {
            FileService service = new FileService(client);
            return service;
        }

        public static ApplicationService GetApplicationService(RESTClient client)
        {
            ApplicationService service = new ApplicationService(client);
            return service;
        }
    }
}
