namespace VideoDownloader.Model.Actions
{
    /// <summary>
    /// An action that brings a file: a single download, or downloads whose results are put together
    /// </summary>
    public interface IDownloadAction : IAction, IDownloadInfo, IWaitable, IPausable
    {
    }
}
