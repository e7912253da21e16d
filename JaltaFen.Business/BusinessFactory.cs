/*
 * Builds a new business object around the given service on every call; keeping one shared instance
 * is left to callers such as BusinessManager.
 */
using JaltaFen.ClientLibrary;
using JaltaFen.ClientLibrary.Services;

namespace JaltaFen.Business
{
    public class BusinessFactory
    {
        public static UserBusiness GetUserBusiness(UserService service)
        {
            return new UserBusiness(service);
        }

        public static FileBusiness GetFileBusiness(FileService service)
        {
            return new FileBusiness(service);
        }

        public static ApplicationBusiness GetApplicationBusiness(ApplicationService service)
        {
            return new ApplicationBusiness(service);
        }
    }
}
