/*
 * Loads a bitmap from a URL with optional cookies and proxy, fits an image, and combines several
 * images into a playlist thumbnail.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Net;

namespace VideoDownloader.Model.Parsing
{
	public interface IThumbnailTools
	{
		Bitmap LoadImage(string url, CookieContainer cookie = null, bool isProxyEnabled = false, Proxy proxy = null);
		Bitmap FitImage(Bitmap sourceThumbnail);
		Bitmap CreatePlaylistThumbnail(IList<Bitmap> thumbnails);
	}
}
