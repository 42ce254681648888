namespace VideoDownloader.Common
{
    /// <summary>
    /// Message texts shared by the applications
    /// </summary>
    public static class FreemakeCommon
    {
        public static string MsgTextErrInitiTunes { get { return "iTunes could not be started"; } }

        public static string MsgTextErrExpToiTunes { get { return "The file could not be exported to iTunes"; } }
    }
}
