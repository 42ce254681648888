/*
 * Carries the inputs for a Download action, with the output path kept as ResultFilename and an
 * optional downloader and abstract info.
 */
using AlvaLin;
using MyDownloader.Core;

namespace VideoDownloader.Model.ActionParameters
{
    public class DownloadActionParameters : DefaultActionParameters
    {
        public DownloadActionParameters(SingleVideoInfo videoInfo, QualityInfo qualityInfo, string outputFilename, IDownloader downloader = null, 
            AbstractInfo abstractInfo = null)
        {
            VideoInfo = videoInfo;
            QualityInfo = qualityInfo;
            ResultFilename = outputFilename;
            PersistentDownloader = downloader;
            AbstractInfo = abstractInfo;
        }

        public SingleVideoInfo VideoInfo { get; set; }
        
        public QualityInfo QualityInfo { get; set; }

        /// <summary>
        /// Not set by the constructor, so it stays false unless a caller sets it; nothing here ties
        /// it to PersistentDownloader being non-null.
        /// </summary>
        public bool IsPersistent { get; set; }

        public IDownloader PersistentDownloader { get; set; }

        public AbstractInfo AbstractInfo { get; set; }
    }
}
