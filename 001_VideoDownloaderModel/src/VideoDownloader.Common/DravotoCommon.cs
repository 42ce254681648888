/*
 * Fixed English texts returned by read-only properties: an account label and the titles of
 * messages shown when getting video information fails.
 */
namespace VideoDownloader.Common
{
    /// <summary>
    /// Message texts of the downloader
    /// </summary>
    public static class DravotoCommon
    {
        /// <summary>
        /// Each property returns the same literal on every call, whatever culture
        /// ApplicationSettings holds.
        /// </summary>
        public static string Account { get { return "account"; } }

        public static string MsgTitleGetInfoFailed { get { return "Failed to get the video information"; } }

        public static string MsgTitleSiteNotSupported { get { return "This site is not supported"; } }

        public static string MsgTitleWrongCountry { get { return "The video is not available in your country"; } }

        public static string MsgTitleConnectionError { get { return "Connection error"; } }

        public static string MsgTitleNoVideo { get { return "No video found on this page"; } }

        public static string MsgTitleEmptyPlaylistOrChannel { get { return "The playlist or the channel is empty"; } }
    }
}
