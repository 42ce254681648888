using System.Net;

namespace GlobalSettings
{
    /// <summary>
    /// Creates the http requests of the parsers and the detector: they share one cookie container and the proxy setting.
    /// </summary>
    public class HttpGen
    {
        private static readonly HttpGen _instance = new HttpGen();

        private CookieContainer _cookie = new CookieContainer();

        public static HttpGen Instance()
        {
            return _instance;
        }

        public CookieContainer Cookie
        {
            get { return _cookie; }
        }

        /// <summary>
        /// When false the requests go out directly, when true through the system proxy
        /// </summary>
        public bool UseProxy { get; set; }

        public HttpWebRequest CreateRequest(string url)
        {
            return CreateRequest(url, null);
        }

        public HttpWebRequest CreateRequest(string url, CookieCollection cookies)
        {
            var request = (HttpWebRequest)WebRequest.Create(url);
            request.CookieContainer = _cookie;
            if (cookies != null)
                _cookie.Add(cookies);
            request.Proxy = UseProxy ? WebRequest.DefaultWebProxy : null;
            request.AllowAutoRedirect = true;
            return request;
        }

        public HttpWebResponse GetResponse(HttpWebRequest request)
        {
            return (HttpWebResponse)request.GetResponse();
        }
    }
}
