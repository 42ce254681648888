/*
 * Serializable holder of a login, password and site. The parameterless constructor starts with
 * empty credentials and an undefined site, and LoginInfo builds a fresh object on each read.
 */
using System;
using GlobalSettings;
using AlvaLin;

namespace VideoDownloader.Model
{
	[Serializable]
	public class Account
	{

		public Account()
		{
			Login = String.Empty;
			Password = String.Empty;
			Site = SiteID.undefined;
		}

		public Account(string login, string password, SiteID siteID)
		{
			Login = login;
			Password = password;
			Site = siteID;
		}

		public Account(SiteID site):this()
		{
			Site = site;
		}

		public string Login { get; private set; }

		public string Password { get; private set; }

		public SiteID Site { get; set; }

		public LoginInfo LoginInfo
		{
			get
			{
				return new LoginInfo(Login, Password);
			}
		}

	}


}
