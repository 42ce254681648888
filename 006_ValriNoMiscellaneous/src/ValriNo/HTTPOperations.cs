using System.IO;
using System.Net;
using System.Text;

namespace ValriNo
{
    public static class HTTPOperations
    {
        /// <summary>
        /// Reads the page or document at the url as text, with the shared cookies and proxy setting
        /// </summary>
        public static void requestSource(string url, ref string content)
        {
            HttpWebRequest request = GlobalSettings.HttpGen.Instance().CreateRequest(url);
            using (HttpWebResponse response = GlobalSettings.HttpGen.Instance().GetResponse(request))
            using (var reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                content = reader.ReadToEnd();
            }
        }
    }
}
