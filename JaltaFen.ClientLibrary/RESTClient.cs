/*
 * Holds the app credentials, the target host and the login session, and drives a command through
 * its request steps. It also builds two HMAC-SHA1 header sets: the app headers sign the app key
 * and login details with appSecret, and the session headers sign the session key, method, URI and
 * date with sessionSecret.
 */
using System;
using System.Linq;
using System.Text;
using System.Net;


using Microsoft.Win32;

using JaltaFen.ClientLibrary.Command;
using System.Collections.Specialized;
using System.Security.Cryptography;

namespace JaltaFen.ClientLibrary
{
	public class RESTClient
	{
		public string appKey { get; set; }

		public string appSecret { get; set; }

		public string host { get; set; }

		public int port { get; set; }

		public string sessionKey { get; set; }

        public string sessionSecret { get; set; }

		public uint keepAlive { get; set; }

		public bool isLogin = false;
		

        public RESTClient(string appKey,string appSecret,string host = "api.cloud.189.cn",int port = 80)
		{
			this.appKey   = appKey;
            this.appSecret = appSecret;
			this.host = host;
			this.port =port;
			this.isLogin = false;
		}


		/// <summary>
		/// Returns a client for another host and port that carries over the credentials, session
		/// key and secret, keepAlive and login flag.
		/// </summary>
		public RESTClient CopyNewClient(string host,int port)
		{
			RESTClient client  = new RESTClient(this.appKey,this.appSecret,host,port);
			client.sessionKey = this.sessionKey;
			client.sessionSecret = this.sessionSecret;
			client.keepAlive = this.keepAlive;
			client.isLogin = this.isLogin;
			
			return client;
		}

		
		public string baseUri { 
			get{
				return String.Format("http://{0}:{1}",this.host,this.port);
			}
		}

		/// <summary>
		/// Steps run in a fixed order: preparation, request creation from baseUri, header setup
		/// with the optional collection, command-specific setup, then sending and parsing.
		/// </summary>
		public object ExecCommand(RESTCommand command,NameValueCollection headers=null)
		{
			command.PreConfigRequest();		

			HttpWebRequest request = command.BuildRequest(baseUri);
			command.ConfigRequestHeader(request,headers);
			command.ConfigRequest(request);

			string responseString = command.GetResponseString(request);

			return command.ParseResponse(responseString);
		}

		


        // 签名字符串拼接后用HMAC-SHA1加密，并以16进制大写形式输出
        public string CalculateAppSignature(string username,string password,string dateString)
        {
            string input = String.Format("AppKey={0}&LoginName={1}&Password={2}&Date={3}", appKey, username, password, dateString);
            // The parameterless constructor creates a random key; assigning Key below replaces it,
            // so the hash depends only on appSecret and the input.
            HMACSHA1 hmacsha1 = new HMACSHA1();
            Encoding utf8 = new UTF8Encoding();

            hmacsha1.Key = utf8.GetBytes(appSecret);

            byte[] result = hmacsha1.ComputeHash(utf8.GetBytes(input));
            return ByteToString(result);
        }

        /// <summary>
        /// Writes each byte as two uppercase hex digits, so 0x0A becomes "0A" and a 20-byte SHA-1
        /// hash becomes 40 characters.
        /// </summary>
        private static string ByteToString(byte[] buff)
        {
            string s = "";
            for (int i = 0; i < buff.Length; i++)
            {
                s += buff[i].ToString("X2");
            }
            return s;
        }

        // create the app signature headers
        public NameValueCollection CreateAppSignatureHeaders(string username, string password)
        {
            // A single timestamp is taken, so the Date header and the signed text carry the same
            // value.
            DateTime calltime = DateTime.Now;
            string date = GMTString(calltime);
            string signature = CalculateAppSignature(username,password,date);

            NameValueCollection appSignatureHeaders = new NameValueCollection();
            appSignatureHeaders.Add("AppKey", this.appKey);
            appSignatureHeaders.Add("Date", date);
            appSignatureHeaders.Add("AppSignature", signature);

            return appSignatureHeaders;
        }

        public string CalculateSignature(string method, string uri, string dateString)
        {
            // Only for this one upload prefix are scheme, host and port removed, so just the path
            // is signed; for any other host the full URL stays in the signed text.
            bool isUpload = uri.Contains("http://vupload.cloud.189.cn:80");
            if(isUpload)
                uri = uri.Replace("http://vupload.cloud.189.cn:80", "");
            string input = String.Format("SessionKey={0}&Operate={1}&RequestURI={2}&Date={3}",
                sessionKey, method, uri, dateString);
            HMACSHA1 hmacsha1 = new HMACSHA1();
            Encoding utf8 = new UTF8Encoding();
            hmacsha1.Key = utf8.GetBytes(this.sessionSecret);
            byte[] result = hmacsha1.ComputeHash(utf8.GetBytes(input));
            return ByteToString(result);
        }

        public static string GMTString(DateTime dt)
        {
            // Converts to UTC and formats with the "r" (RFC 1123) pattern, which ends in "GMT".
            return dt.ToUniversalTime().ToString("r");
        }

        public NameValueCollection CreateSignatureHeaders(string action, string method)
        {
            DateTime calltime = DateTime.Now;
            string date = GMTString(calltime);
            // Signs baseUri plus "/" plus action, the same path that RESTGetCommand builds before
            // appending its query string.
            string uri = String.Format("{0}/{1}", baseUri, action);
            string signature = CalculateSignature(method, uri, date);

            NameValueCollection sigheaders = new NameValueCollection();
            sigheaders.Add("SessionKey", sessionKey);
            sigheaders.Add("Signature", signature);
            sigheaders.Add("Date", date);
            return sigheaders;
        }

       
    }
}
