/*
 * Asks the server whether a newer client version exists, and returns a VersionInfo built from the
 * reply or null when the command did not succeed.
 */
using System.Xml;
using JaltaFen.ClientLibrary.Command;
using JaltaFen.ClientLibrary.Entities;

namespace JaltaFen.ClientLibrary.Services
{
    /// <summary>
    ///应用相关的服务
    /// </summary>
    public class ApplicationService:RESTService
    {
        public ApplicationService(RESTClient client): base(client)
        {
        }

        /// <summary>
        /// 检查客户端版本
        /// </summary>
        /// <param name="version"></param>
        /// <returns>新版本信息</returns>
        public VersionInfo ClientVersionCheck(string version)
        {
            //构造GET命令action
            RESTGetCommand command = new RESTGetCommand();
            command.action = "clientVersionCheck.action";
            command.parameters.Add("clientType", "TELEOFFICE");
            command.parameters.Add("version", version);

            // No headers are passed, unlike the file and user calls, so this request carries no
            // session signature; clientType is fixed.
            XmlElement element = (XmlElement)client.ExecCommand(command, null);

            if (!command.isExecSucceed)
            {
                return null;
            }

            return new VersionInfo(element);
        }
    }
}
