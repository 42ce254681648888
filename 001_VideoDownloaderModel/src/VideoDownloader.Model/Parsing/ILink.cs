/*
 * A parsed link exposes its download QualityInfo and its VideoSize, both read-only.
 */
using AlvaLin;
using VideoDownloader.Model.Conversion;
using VideoDownloader.Model.Enums;
using VideoDownloader.Model.TaskParameter;

namespace VideoDownloader.Model.Parsing
{
    public interface ILink
    {
        QualityInfo DownloadInfo { get; }
        VideoSize VideoSize { get; }
    }
}
