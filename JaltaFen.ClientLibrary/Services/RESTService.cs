/*
 * Base for the services, holding the RESTClient through which each command they send is executed.
 */
namespace JaltaFen.ClientLibrary.Services
{
    public abstract class RESTService
    {
        public RESTService(RESTClient client)
        {
            this.client = client;
        }
        public RESTClient client { get; set; }
    }
}
