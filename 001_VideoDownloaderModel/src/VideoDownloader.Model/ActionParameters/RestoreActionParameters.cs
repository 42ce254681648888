/*
 * Carries the video, quality, output path and abstract info for a Restore action; unlike Download
 * it takes no downloader. The output path is exposed through the base class as ResultFilename.
 */
using AlvaLin;
using VideoDownloader.Model.Parsing;

namespace VideoDownloader.Model.ActionParameters
{
    public class RestoreActionParameters : DefaultActionParameters
    {
        public RestoreActionParameters(SingleVideoInfo videoInfo, QualityInfo qualityInfo, string outputFilename, AbstractInfo abstractInfo)
        {
            VideoInfo = videoInfo;
            QualityInfo = qualityInfo;
            ResultFilename = outputFilename;
            AbstractInfo = abstractInfo;
        }
        public SingleVideoInfo VideoInfo { get; set; }
        public QualityInfo QualityInfo { get; set; }
        public AbstractInfo AbstractInfo { get; set; }
    }
}
