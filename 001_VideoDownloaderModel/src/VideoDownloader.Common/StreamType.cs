namespace VideoDownloader.Common
{
    /// <summary>
    /// Track types of a media source
    /// </summary>
    public static class StreamType
    {
        public const int Video = 0;
        public const int Audio = 1;
    }
}
