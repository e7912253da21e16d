using System.Net;
using System.IO;

namespace JaltaFen.ClientLibrary.Command
{
    /// <summary>
    /// 使用Put方式的REST命令
    /// </summary>
    public class RESTPutCommand:RESTCommand
    {
        public RESTPutCommand()
        {
            this.method = "PUT";
        }

        public override void ConfigRequest(HttpWebRequest request)
        {
            try
            {
                // The whole buffer is written as the body; a null putBuffer or a write failure
                // aborts the request, so it fails instead of going out with a partial body.
                using (Stream stream = request.GetRequestStream())
                {
                    stream.Write(putBuffer, 0, putBuffer.Length);
                    stream.Close();
                }
            }
            catch { request.Abort(); }
        }

        /// <summary>
        /// This must be set before ConfigRequest runs.
        /// </summary>
        public byte[] putBuffer { get; set; }
    }
}
