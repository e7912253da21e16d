using System;
using System.Collections.Generic;
using System.Text;
using System.Net;
using System.IO;

namespace JaltaFen.ClientLibrary.Command
{
    /// <summary>
    /// 使用Post方式的REST命令
    /// </summary>
    public class RESTPostCommand:RESTCommand
    {
        /// <summary>
        /// The method is fixed here because BuildRequest copies it onto the request.
        /// </summary>
        public RESTPostCommand()
        {
            this.method = "POST";
        }

        public override void ConfigRequest(HttpWebRequest request)
        {
            request.ContentType = "application/x-www-form-urlencoded"; 
            
            StringBuilder sb = new StringBuilder();
            // Keys and values are percent-encoded so that "&" or "=" inside a value cannot split
            // the form body.
            foreach (string key in this.parameters)
            {
                string value = parameters[key];
                // EscapeDataString throws on a null value, so every parameter added must be
                // non-null.
                sb.AppendFormat("{0}={1}&", Uri.EscapeDataString(key), Uri.EscapeDataString(value));
            }

            // With no parameters nothing is written, so the POST goes out without a body.
            if (sb.Length > 0)
            {
                // This drops the trailing "&": "a=1&b=2&" becomes "a=1&b=2".
                sb.Remove(sb.Length - 1, 1);

                //将Post参数转换为byte数组
                byte[] data = Encoding.UTF8.GetBytes(sb.ToString());

                //写入post请求体
                try
                {
                    using (Stream stream = request.GetRequestStream())
                    {
                        stream.Write(data, 0, data.Length);
                        stream.Close();
                    }
                }
                catch
                {
                    // A write that fails, as with no network, aborts the request, so that the
                    // command fails as a GET does instead of throwing to its caller.
                    request.Abort();
                }
            }
        }
    }
}
