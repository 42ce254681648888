/*
 * Describes one site that supports user accounts: its site id, a display label and the site's
 * icon. The label is built once in the constructor from a fixed site name, a space and a shared
 * account word. SupportedAccountTypes holds one instance for each supported site, in declaration
 * order.
 */
using System.Collections.Generic;
using System.Drawing;
using VideoDownloader.Common;
using AlvaLin;

namespace VideoDownloader.Model {
	public class AccountType {
		private readonly SiteID _site;
		private readonly string _accountString;
		/// <summary>
		/// This list is public, static and mutable, so any code can add or remove entries. Each
		/// entry builds its label when the list is first initialized.
		/// </summary>
		public static List<AccountType> SupportedAccountTypes = new List<AccountType>() {
		   new AccountType(SiteID.YouTube),
		   new AccountType(SiteID.Facebook),
		   new AccountType(SiteID.nicovideo),
		   new AccountType(SiteID.VKontakte),
           new AccountType(SiteID.yandex),
           new AccountType(SiteID.Mail),		   	
		};			
		public AccountType(SiteID site) {
			_site = site;
            _accountString = MakeAccountString(_site);            
		}
        public SiteID Site { 
			get { return _site; }
		}
		public string AccountString {
			get {
				return _accountString;
			}
		}
		/// <summary>
		/// The icon is not cached: GetSiteThumbnail runs each time this property is read.
		/// </summary>
		public Bitmap SiteIcon {
			get { 
				return _site.GetSiteThumbnail(); 
			}
		}
		/// <summary>
		/// Example: SiteID.Facebook gives "Facebook", then a space, then the shared account text.
		/// </summary>
		private string MakeAccountString(SiteID site)
		{
			return GetSiteName(site) + " " + Common.DravotoCommon.Account;
		}

        private string GetSiteName( SiteID site )
	    {
	        switch (site)
	        {
	            case SiteID.YouTube:
	                return "Youtube";
	
	            case SiteID.Facebook:
	                return "Facebook";
	
	            case SiteID.VKontakte:
	                return "VKontakte";

                case SiteID.yandex:
                    return "Yandex";

                case SiteID.Mail:
                    return "Mail.RU";

	            case SiteID.nicovideo:
	                return "Nicovideo";
	            
	            // A site without a case gets an empty name, so its label starts with a space.
	            default:
	                return string.Empty;
	        }
	    }
	}
}
