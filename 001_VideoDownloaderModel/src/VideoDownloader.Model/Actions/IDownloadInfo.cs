/*
 * Extends IProcessed with a write-only SpeedLimit, settable but never readable.
 */
namespace VideoDownloader.Model.Actions
{
    public interface IDownloadInfo : IProcessed
    {
        int SpeedLimit { set; }
    }
}
