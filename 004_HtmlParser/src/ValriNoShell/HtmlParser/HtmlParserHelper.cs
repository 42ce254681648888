/*
 * Maps a video page address to the AbstractSite handler for its site, and checks that the address
 * can be reached. TryFind normalizes the address, then tests its host against an ordered chain of
 * substring keys. It returns a new handler for the first match or throws UnsupportedSiteException.
 * IsAlive first runs CheckInternet, which turns any DNS lookup failure into
 * InternetNotConnectedException, and then opens and closes a TCP connection to the host. Neither
 * method returns a status, so callers learn of failure only through exceptions.
 */
using System;
using System.Net;
using System.Net.Sockets;


namespace ValriNo
{
    public static class HtmlParserHelper
    {
        public static void TryFind(ref string url, out AbstractSite site)
        {
            // Assigned first so site has a value on every path; when the method throws, the
            // caller's variable is left null.
            site = null;

            Uri vUri = null;
            if (Uri.TryCreate(url, UriKind.Absolute, out vUri))
            {
            }
            else
            {
                // Not absolute, so it is treated as a bare host and path and given an http prefix;
                // if the result is still not a valid URI, the Uri constructor throws
                // UriFormatException instead of reaching the unsupported-site error.
                url = "http://" + url;
                vUri = new Uri(url);
            }

            // Keys are checked in order and the first matching host substring wins, so a host
            // containing two keys gets the earlier handler; Contains is a plain substring test, so
            // a key also matches inside longer host names.
            if (vUri.Host.Contains("myvideo"))
            {
                site = new ValriNo.SupportedSite.MyVideo();
                return;
            }

            if (vUri.Host.Contains("xvideos"))
            {
                site = new ValriNo.SupportedSite.xVideos();
                return;
            }

            if (vUri.Host.Contains("tube8"))
            {
                site = new ValriNo.SupportedSite.Tube8();
                return;
            }

            if (vUri.Host.Contains("youjizz"))
            {
                site = new ValriNo.SupportedSite.YouJizz();
                return;
            }

            if (vUri.Host.Contains("jizzhut"))
            {
                site = new ValriNo.SupportedSite.JizzHut();
                return;
            }

            if (vUri.Host.Contains("redtube"))
            {
                site = new ValriNo.SupportedSite.RedTube();
                return;
            }

            if (vUri.Host.Contains("xnxx"))
            {
                site = new ValriNo.SupportedSite.XNXX();
                return;
            }

            if (vUri.Host.Contains("xhamster"))
            {
                site = new ValriNo.SupportedSite.xHamster();
                return;
            }

            if (vUri.Host.Contains("photobucket"))
            {
                site = new ValriNo.SupportedSite.Photobucket();
                return;
            }

            if (vUri.Host.Contains("break"))
            {
                site = new ValriNo.SupportedSite.Break();
                return;
            }

            if (vUri.Host.Contains("dailymotion"))
            {
                site = new ValriNo.SupportedSite.DailyMotion();
                return;
            }

            if (vUri.Host.Contains("liveleak"))
            {
                site = new ValriNo.SupportedSite.LiveLeak();
                return;
            }

            if (vUri.Host.Contains("metacafe"))
            {
                site = new ValriNo.SupportedSite.Metacafe();
                return;
            }

            if (vUri.Host.Contains("pornhub"))
            {
                site = new ValriNo.SupportedSite.PornHub();
                return;
            }

            if (vUri.Host.Contains("youtube"))
            {
                site = new ValriNo.SupportedSite.YouTube();
                return;
            }

            if (vUri.Host.Contains("veoh"))
            {
                site = new ValriNo.SupportedSite.Veoh();
                return;
            }

            if (vUri.Host.Contains("vimeo"))
            {
                site = new ValriNo.SupportedSite.Vimeo();
                return;
            }

            if (vUri.Host.Contains("pornotube"))
            {
                site = new ValriNo.SupportedSite.PornoTube();
                return;
            }

            if (vUri.Host.Contains("facebook"))
            {
                site = new ValriNo.SupportedSite.Facebook();
                return;
            }

            if (vUri.Host.Contains("megavideo"))
            {
                site = new ValriNo.SupportedSite.MegaVideo();
                return;
            }

            if (vUri.Host.Contains("stupidvideos"))
            {
                site = new ValriNo.SupportedSite.StupidVideos();
                return;
            }

            // This key and the shorter one below map to the same handler, so their order does not
            // change the result.
            if (vUri.Host.Contains("mtvmusic"))
            {
                site = new ValriNo.SupportedSite.MtvNetworkService();
                return;
            }

            if (vUri.Host.Contains("mtv"))
            {
                site = new ValriNo.SupportedSite.MtvNetworkService();
                return;
            }

            if (vUri.Host.Contains("nicovideo"))
            {
                site = new ValriNo.SupportedSite.NicoVideo();
                return;
            }

            if (vUri.Host.Contains("youporn"))
            {
                site = new ValriNo.SupportedSite.YouPorn();
                return;
            }

            // This key maps to the same MegaVideo handler as the megavideo key above.
            if (vUri.Host.Contains("megaporn"))
            {
                site = new ValriNo.SupportedSite.MegaVideo();
                return;
            }

            if (vUri.Host.Contains("video.google"))
            {
                site = new ValriNo.SupportedSite.GoogleVideo();
                return;
            }

            if (vUri.Host.Contains("hulu"))
            {
                site = new ValriNo.SupportedSite.Hulu();
                return;
            }

            if (vUri.Host.Contains("rtl-now"))
            {
                site = new ValriNo.SupportedSite.RtlNow();
                return;
            }

            if (vUri.Host.Contains("vevo"))
            {
                site = new ValriNo.SupportedSite.Vevo();
                return;
            }

            // One handler serves this whole group of hosts; short keys such as atom and jokes
            // match any host containing those letters that no earlier key caught.
            if (vUri.Host.Contains("comedycentral")
               || vUri.Host.Contains("thedailyshow")
               || vUri.Host.Contains("southparkstudios")
               || vUri.Host.Contains("colbertnation")
               || vUri.Host.Contains("atom")
               || vUri.Host.Contains("jokes")
               || vUri.Host.Contains("ultimatefighter")
               || vUri.Host.Contains("tvland")
               || vUri.Host.Contains("vh1"))
            {
                site = new ValriNo.SupportedSite.MtvNetworkService();
                return;
            }

            if  (vUri.Host.Contains("vkontakte"))
            {
                site = new ValriNo.SupportedSite.VKontakte();
                return;
            }

            // Checked after vkontakte, and as a substring test it matches any host that contains
            // vk.com.
            if (vUri.Host.Contains("vk.com"))
            {
                site = new ValriNo.SupportedSite.VkCom();
                return;
            }

            if (vUri.Host.Contains("rutube"))
            {
                site = new ValriNo.SupportedSite.Rutube();
                return;
            }

            if (vUri.Host.Contains("video.mail.ru"))
            {
                site = new ValriNo.SupportedSite.VideoMail();
                return;
            }

            if (vUri.Host.Contains("video.yandex.ru"))
            {
                site = new ValriNo.SupportedSite.VideoYandex();
                return;
            }

            if (vUri.Host.Contains("movieclips"))
            {
                site = new ValriNo.SupportedSite.MovieClips();
                return;
            }

            if (vUri.Host.Contains("howcast"))
            {
                site = new ValriNo.SupportedSite.Howcast();
                return;
            }

            // Reached only when no key matched; the exception carries no message, so the address
            // is not reported.
            throw new UnsupportedSiteException();
        }

        /// <summary>
        /// Completes silently if names resolve and the host accepts a TCP connection on the URL's
        /// port; any failure surfaces as an exception.
        /// </summary>
        internal static void IsAlive(string url)
        {
            CheckInternet();

            // Unlike TryFind, this adds no scheme, so a url without one makes the Uri constructor
            // throw; when no port is given, the port comes from the scheme, for example 80 for
            // http and 443 for https.
            Uri vUri = new Uri(url);
            // The TcpClient constructor connects synchronously and throws on refusal or an unknown
            // host; the empty using only disposes the connection once it is made.
            using (new TcpClient(vUri.Host, vUri.Port))
            {
            }
        }

        /// <summary>
        /// Probes connectivity by resolving a fixed public host name, so it also fails when only
        /// DNS is unavailable.
        /// </summary>
        private static void CheckInternet()
        {
            //未連線進Internet會exception
            try
            {
                Dns.GetHostEntry("www.google.com");
            }
            catch
            {
                // The bare catch replaces every failure with InternetNotConnectedException,
                // dropping the original exception and its detail.
                throw new InternetNotConnectedException();
            }
        }
    }
}
