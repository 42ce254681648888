using System;
using System.Linq;
using MyDownloader.Core;

namespace VideoDownloader.Model.Actions
{
    /// <summary>
    /// The downloaders the download manager still holds, found by the url of their video link
    /// </summary>
    public class PersistentDownloaders : IPersistentDownloaders
    {
        private static readonly PersistentDownloaders _instance = new PersistentDownloaders();

        public static PersistentDownloaders Instance
        {
            get { return _instance; }
        }

        public IDownloader GetDownloader(string videoUrl)
        {
            return DownloadManager.Instance.Downloads.LastOrDefault(downloader =>
                string.Equals(downloader.ResourceLocation.URL, videoUrl, StringComparison.OrdinalIgnoreCase));
        }
    }
}
