namespace VideoDownloader.Model.Actions
{
    /// <summary>
    /// An action that converts a file and waits in the conversions queue
    /// </summary>
    public interface IConvertAction : IAction, IQueueItem, IDownloadInfo, IPausable
    {
    }
}
