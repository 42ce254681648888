/*
 * Looks up an IDownloader from MyDownloader.Core for a given video URL.
 */
using MyDownloader.Core;

namespace VideoDownloader.Model.Actions
{
    public interface IPersistentDownloaders
    {
        IDownloader GetDownloader(string videoUrl);
    }
}
