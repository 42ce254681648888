namespace VideoDownloader.Model.ErrorHandlers
{
    using DownloaderCommon.Errors;
    using DownloaderCommon.ErrorHandlers;

    /// <summary>
    /// The handlers that help to parse converter exit codes to error object.
    /// </summary>
    public partial class ConverterErrorHandler : IErrorHandler
    {
    }
}
