/*
 * Turns the command's parameters into an escaped query string, then joins base URI, action and
 * that string into a GET request. PreConfigRequest must run before BuildRequest, because
 * BuildRequest reads queryString.
 */
using System;
using System.Linq;
using System.Text;

using System.Net;
using System.IO;

namespace JaltaFen.ClientLibrary.Command
{
	public class RESTGetCommand : RESTCommand
    {
        public RESTGetCommand()
        {
			this.method = "GET";
        }
		

		public override void PreConfigRequest()
		{
			StringBuilder builder = new StringBuilder();

			// "?" is added only when there is at least one parameter, so an empty collection
			// leaves queryString empty and the URI ends at the action.
			if (parameters.Count > 0)
			{
				builder.Append("?");
			}

			foreach (string key in this.parameters)
			{
				string value = parameters[key];
				string pair = String.Format("{0}={1}&", 
					Uri.EscapeDataString(key),
					Uri.EscapeDataString(value));
				builder.Append(pair);
			}
			
			this.queryString = builder.ToString();
			
		}
		
		public  override HttpWebRequest  BuildRequest(string baseUri)
		{
			StringBuilder builder  =  new StringBuilder(baseUri);
			builder.AppendFormat("/{0}{1}",this.action,this.queryString);
			
			string uri = builder.ToString();
			
			return (HttpWebRequest)WebRequest.Create(uri);
			
		}
		


		public  override void ConfigRequest(HttpWebRequest request)
		{
		}


		string queryString { get; set; }
    }
}
