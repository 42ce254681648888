/*
 * Downloads an image over HTTP, optionally through a proxy, and returns it as a Bitmap, or null
 * when the URL is empty or any step fails.
 */
using System;
using System.Drawing;
using System.IO;
using System.Net;
using NLog;

namespace VideoDownloader.Model.Parsing
{
    public static class ThumbnailLoader
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        public static Bitmap LoadImage(string url, CookieContainer cookie = null, bool isProxyEnabled = false,
                                       Proxy proxy = null)
        {
            if (string.IsNullOrEmpty(url))
            {
                return null;
            }
            HttpWebResponse response = null;
            try
            {
                var webRequest = (HttpWebRequest) WebRequest.Create(url);
                // The proxy applies only when the flag is set and a proxy is given; otherwise the
                // request keeps its default proxy.
                if (isProxyEnabled && proxy != null)
                {
                    webRequest.Proxy = new WebProxy(proxy.Address, proxy.Port);
                }
                response = (HttpWebResponse) webRequest.GetResponse();
                Bitmap bitmap = null;
                Stream stream = response.GetResponseStream();
                if (stream != null)
                {
                    // GDI+ ties a Bitmap to the stream it was built from, so the image is copied
                    // into an independent Bitmap before the response closes.
                    using (var image = new Bitmap(stream)) bitmap = new Bitmap(image);
                }
                return bitmap;
            }
            catch (Exception ex)
            {
                Logger.ErrorException("Thumbnail load failed", ex);
                return null;
            }
            finally
            {
                // Runs on success and failure alike, so the connection is released even when
                // decoding throws.
                if (response != null)
                {
                    response.Close();
                }
            }
        }
    }
}
