/*
 * Models one REST call as a mutable command. Callers set action, method and parameters, and
 * BuildRequest turns baseUri plus action into an HttpWebRequest using that method. Virtual hooks
 * then apply headers and let subclasses such as the POST and PUT commands write a body, and
 * GetResponseString reads the reply text. ParseResponse turns that text into an XmlElement and
 * records the outcome in isExecSucceed, errorCode and errorMessage on the same instance. Those
 * fields therefore mean something only after parsing, and one command object describes a single
 * call.
 */
using System;
using System.Text;
using System.Net;
using System.Xml;
using System.IO;
using System.Collections.Specialized;

namespace JaltaFen.ClientLibrary.Command
{
    /// <summary>
    /// 表示REST命令
    /// </summary>
    public abstract class RESTCommand
    {
        public RESTCommand()
        {
            // Created here so services can call parameters.Add right after construction without a
            // null check.
            parameters = new NameValueCollection();
        }

        /// <summary>
        /// 描述rest目标
        /// </summary>
        public string action { get; set; }

        /// <summary>
        /// 与command关联的参数
        /// </summary>
        public NameValueCollection parameters { get; set; }

        /// <summary>
        /// rest操作使用的请求方式
        /// </summary>
        public string method { get; set; }

        /// <summary>
        /// Filled from the code element of an error reply by ParseResponse; it stays null when the
        /// reply was empty, was not XML, or was a success.
        /// </summary>
        public string errorCode { get; set; }

        public string errorMessage { get; set; }

        /// <summary>
        /// Defaults to false, and ParseResponse leaves it unchanged for empty or unparseable
        /// replies, so a fresh command with no usable reply reads as failed.
        /// </summary>
        public bool isExecSucceed { get; set; }
        /// <summary>
        /// 在构建HttpWebRequest之前的预配置
        /// </summary>
        public virtual void PreConfigRequest()
        {
        }

        /// <summary>
        /// 创建一个HttpWebRequest
        /// </summary>
        /// <param name="baseUri">相对的请求路径</param>
        /// <returns></returns>
        public virtual HttpWebRequest BuildRequest(string baseUri)
        {
            StringBuilder sb = new StringBuilder(baseUri);
            sb.AppendFormat("/{0}", this.action);
            string url = sb.ToString();

            HttpWebRequest request = (HttpWebRequest)HttpWebRequest.Create(url);

            request.Method = this.method;

            return request;
        }

        /// <summary>
        /// 对请求进行配置
        /// </summary>
        /// <param name="request"></param>
        public virtual void ConfigRequest(HttpWebRequest request)
        {
        }

        public virtual void ConfigRequestHeader(HttpWebRequest request, NameValueCollection headers)
        {
            if (headers == null)
                return;
            foreach (string key in headers)
            {
                string value = headers[key];
               //特殊处理Data
                if (key.Equals("Date"))
                {
                    // Date is a restricted header that HttpWebRequest will not accept through
                    // Headers.Set, so its text is parsed and assigned to the typed Date property;
                    // the key match is case-sensitive.
                    DateTime date = DateTime.Parse(value);
                    request.Date = date;
                }
                else
                {
                    // Set replaces any value already present for the key rather than adding a
                    // second one; headers must be applied before the request stream is opened,
                    // since HttpWebRequest refuses header changes once writing has started.
                    request.Headers.Set(key, value);
                }
            }
        }

        /// <summary>
        /// 处理命令响应，并将响应结果返回
        /// </summary>
        /// <param name="request"></param>
        /// <returns>返回响应字符串</returns>
        public virtual string GetResponseString(HttpWebRequest request)
        {
            // A non-2xx status that GetResponse raises as WebException still yields the body of
            // the error response; any other failure yields null.
            HttpWebResponse response =null;
            string resultString=null;
            try
            {
                response = (HttpWebResponse)request.GetResponse();
                resultString= ReadResponseString(response);
            }
            catch (WebException ex)
            {
                if (ex.Response != null)
                    resultString = ReadResponseString((HttpWebResponse)ex.Response);
            }
            catch
            {
            }
            return resultString;
        }
        /// <summary>
        /// 对响应的内容进行读取
        /// </summary>
        /// <param name="response"></param>
        /// <returns></returns>
        protected virtual string ReadResponseString(HttpWebResponse response)
        {
            String responseString = null;
            Stream responseStream = null;
            StreamReader sr = null;
            try
            {
                responseStream = response.GetResponseStream();
                // The body is always decoded as UTF-8, whatever charset the response declares.
                sr = new StreamReader(responseStream, Encoding.UTF8);
                responseString = sr.ReadToEnd();
            }
            finally
            {
                // Runs even when reading throws, so the response stream is released; closing the
                // stream again after the reader is harmless.
                if (sr!=null)
                    sr.Close();
                if (responseStream != null)
                    responseStream.Close();
            }
            return responseString;
        }


        /// <summary>
        /// 以XmlElement方式返回响应结果
        /// </summary>
        /// <param name="response"></param>
        /// <returns>返回响应结果</returns>
        public virtual XmlElement ParseResponse(string response)
        {
            if (string.IsNullOrWhiteSpace(response))
                return null;

            XmlDocument xmlDoc = new XmlDocument();
            try
            {
                xmlDoc.LoadXml(response);
            }
            catch
            {
                return null;
            }

            XmlElement root = xmlDoc.DocumentElement;

            // The name test is case-sensitive, and the root is returned in both branches so
            // callers can still hand an error root to the Error entity.
            if (root.Name.Equals("error"))
            {
                isExecSucceed = false;
                try
                {
                    // Each lookup takes the first matching descendant; when code is present but
                    // message is missing, errorCode is already set before the null message element
                    // throws, so errorMessage keeps its earlier value.
                    XmlElement errorCode = (XmlElement)root.GetElementsByTagName("code")[0];
                    XmlElement errorMessage = (XmlElement)root.GetElementsByTagName("message")[0];
                    this.errorCode = errorCode.InnerText;
                    this.errorMessage = errorMessage.InnerText;
                }
                catch
                {
                }
            }
            else
            {
                isExecSucceed = true;
            }
            return root;
        }

    }
}
