/*
 * Kinds of work a task can perform; Download is the zero default.
 */
namespace VideoDownloader.Model.Enums
{
    public enum TaskAction
    {
        Download,
        Extract,
        Convert,
        ConvertWithJoin,
        Detect,
        Parsing,
        Restore,
        DownloadAudio,
        ConvertWithLogo,
    }
}
