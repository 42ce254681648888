using System.Collections.Generic;
using System.Net;
using AlvaLin;

namespace VideoDownloader.Model.Parsing
{
	public static class CookieConverter
	{
		/// <summary>
		/// Converts an array of custom cookies to the array of built-in cookies. 
		/// </summary>
		/// <param name="cookies">An array of custom cookies.</param>
		/// <returns>An array of built-in cookies.</returns>
		public static CookieContainer Convert(IEnumerable<SerializeableCookie> cookies)
		{
			// Null input gives null, not an empty container, so callers must check.
			if (cookies == null)
			{
				return null;
			}

			var cookieContainer = new CookieContainer();

			foreach (var cookie in cookies)
			{
				// CookieContainer.Add throws when a cookie has no domain, so one such entry aborts
				// the whole conversion.
				cookieContainer.Add(new Cookie(cookie.Name, cookie.Value, cookie.Path, cookie.Domain));
			}

			return cookieContainer;
		}	
	}
}
