/*
 * Reads update information from an XML element. All four tags are required: a missing one leaves
 * element null, and the next InnerText access throws.
 */
using System.Xml;

namespace JaltaFen.ClientLibrary.Entities
{
	public class VersionInfo
	{
		public VersionInfo(XmlElement root)
		{
			XmlNode element = null;

			element		= root.GetElementsByTagName("upgrade")[0];
			// Upgrade text that is non-numeric or negative makes uint.Parse throw.
			upgrade = uint.Parse(element.InnerText);

			element		= root.GetElementsByTagName("clientVersion")[0];
			clientVersion = element.InnerText;
			
			element		= root.GetElementsByTagName("downloadUrl")[0];
			downloadUrl	= element.InnerText;
			
			element		= root.GetElementsByTagName("upgradeTip")[0];
			upgradeTip	= element.InnerText;

		}

		public uint upgrade { get; set; }

		public string clientVersion { get; set; }

		public string downloadUrl { get; set; }

		public string upgradeTip { get; set; }
	}
}
