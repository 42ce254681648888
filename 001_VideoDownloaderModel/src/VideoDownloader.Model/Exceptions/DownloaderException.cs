using System;

namespace VideoDownloader.Model.Exceptions
{
    /// <summary>
    /// Represents error that occurs while the download is being performing
    /// </summary>
    public class DownloaderException : Exception
    {
        public DownloaderException(string message) : base(message)
        {
        }
    }
}
