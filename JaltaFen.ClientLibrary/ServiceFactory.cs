/*
 * Creates each service over a given RESTClient; every call returns a new instance, and services
 * built from the same client share its login state.
 */
using JaltaFen.ClientLibrary.Services;

namespace JaltaFen.ClientLibrary
{
    public class ServiceFactory
    {
        public static UserService GetUserService(RESTClient client)
        {
            return new UserService(client);
        }

        public static FileService GetFileService(RESTClient client)
        {
            return new FileService(client);
        }

        public static ApplicationService GetApplicationService(RESTClient client)
        {
            return new ApplicationService(client);
        }
    }
}
