/*
 * Fills a user's profile fields from the inner text of the first descendant element with each tag
 * name. A tag that is absent leaves its property null.
 */
using System.Xml;


namespace JaltaFen.ClientLibrary.Entities
{
	public class UserExt
	{
		public UserExt(XmlElement root)
		{
			// One variable is reused for every lookup. GetElementsByTagName searches all
			// descendants, not just direct children, and indexing past the end of its result gives
			// null, which each check below catches.
			XmlNode element = null;

			element = root.GetElementsByTagName("loginName")[0];
			if(element != null)
				this.loginName = element.InnerText;

			element = root.GetElementsByTagName("headPortraitUrl")[0];
			if(element != null)
				this.headPortraitUrl = element.InnerText;

			element = root.GetElementsByTagName("nickname")[0];
			if(element != null)
				this.nickname = element.InnerText;

			element = root.GetElementsByTagName("gender")[0];
			if(element != null)
				this.gender = element.InnerText;

			element = root.GetElementsByTagName("birthday")[0];
			if(element != null)
				this.birthday = element.InnerText;

			element = root.GetElementsByTagName("realname")[0];
			if(element != null)
				this.realname = element.InnerText;

			element = root.GetElementsByTagName("mobile")[0];
			if(element != null)
				this.mobile = element.InnerText;

			element = root.GetElementsByTagName("email")[0];
			if(element != null)
				this.email = element.InnerText;

			element = root.GetElementsByTagName("idNumber")[0];
			if(element != null)
				this.idNumber = element.InnerText;

			element = root.GetElementsByTagName("safeMobile")[0];
			if(element != null)
				this.safeMobile = element.InnerText;
		}

		/// <summary>
		/// All values are kept as raw strings, and none of them, such as birthday or gender, is
		/// parsed.
		/// </summary>
		public string loginName { get; set; }

        public string headPortraitUrl { get; set; }

        public string nickname { get; set; }

        public string gender { get; set; }

        public string birthday { get; set; }

        public string realname { get; set; }

        public string mobile { get; set; }

        public string email { get; set; }

        public string idNumber { get; set; }

        public string safeMobile { get; set; }
	}
}
