/*
 * Wraps the service's client version check and raises UpgradeEvent with the tip and download URL
 * when the returned flag is 0.
 */
using JaltaFen.ClientLibrary.Services;
using JaltaFen.ClientLibrary.Entities;

namespace JaltaFen.Business
{
     public enum ApplicationType{AddInForExcel = 1, AddInForWord = 2, AddInForPowerPoint = 3}

    public class ApplicationBusiness
    {
        private ApplicationService applicationService;

        /// <summary>
        /// Subscribers receive the server's upgrade tip text and download URL, in that order.
        /// </summary>
        public delegate void UpgradeHandle(string upgradeTip, string downloadUrl);
        public event UpgradeHandle UpgradeEvent;

        public ApplicationBusiness(ApplicationService service)
        {
            applicationService = service;
        }

        /// <summary>
        /// 客户端版本检查
        /// version-客户端当前版本号
        /// </summary>
        public VersionInfo ClientVersionCheck(string version)
        {
            VersionInfo verInfo = applicationService.ClientVersionCheck(version);

            // The event fires only when a result came back and its upgrade field equals 0; a null
            // result or any other value returns silently.
            if (verInfo != null && verInfo.upgrade == 0 )
            {
                if (UpgradeEvent != null)
                {
                    UpgradeEvent(verInfo.upgradeTip, verInfo.downloadUrl);
                }
            }

            return verInfo;
        }
    }
}
