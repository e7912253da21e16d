/*
 * Reads streamKind, name and value from the first matching descendant elements. Each starts as an
 * empty string, so a null root or a missing tag leaves "" rather than null.
 */
using System.Xml;


namespace JaltaFen.ClientLibrary.Entities
{
	public class MediaAttr
	{
		public MediaAttr(XmlElement root)
		{
		
			//初始化
			streamKind = "";
			name = "";
			value = "";

			if(root == null)
				return;

			XmlNode element = null;
		
			element = root.GetElementsByTagName("streamKind")[0];
			if(element != null)
				this.streamKind = element.InnerText;

			element = root.GetElementsByTagName("name")[0];
			if(element != null)
				this.name = element.InnerText;

			element = root.GetElementsByTagName("value")[0];
			if(element != null)
				this.value = element.InnerText;

		}

		public string streamKind { get; set; }

		public string name { get; set; }

		public string value { get; set; }
	}
}
