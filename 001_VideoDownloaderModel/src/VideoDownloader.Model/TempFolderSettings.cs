/*
 * Builds the downloader's temporary folder path by joining the system temp path with a folder name
 * read from resources.
 */
using System.IO;

namespace VideoDownloader.Model
{
    public class TempFolderSettings
    {
        public static string getTempFolder()
        {
            return Path.Combine(Path.GetTempPath(), ModelResources.DownloaderTempFolderName);
        }
    }
}
