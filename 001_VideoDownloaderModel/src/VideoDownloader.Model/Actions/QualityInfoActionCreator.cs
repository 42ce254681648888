/*
 * Visits a quality and leaves the matching download action in DownloadAction, which the caller
 * reads after passing this creator to the quality's Visit method. Both overloads first clear the
 * result file when a fresh download is due, then hand the work to DownloadActionCreatorVisitor. A
 * YouTubeQualityInfo goes through a VideoWithAudioSelectionResult that carries its
 * AudioQualityInfo, while a plain QualityInfo is passed with no selection.
 */
using AlvaLin;
using MyDownloader.Core;
using VideoDownloader.Common.Tools;
using VideoDownloader.Model.ErrorHandlers;
using VideoDownloader.Model.Enums;

namespace VideoDownloader.Model.Actions
{
    /// <summary>
    /// Makes the download action of a quality: one download into the result file, or, for a video link with a
    /// separate audio link, both downloads mixed into the result file
    /// </summary>
    public class QualityInfoActionCreator : IQualityInfoVisitor
    {
        private readonly SingleVideoInfo _videoInfo;
        private readonly DownloaderErrorHandler _errorHandler;
        private readonly bool _isPersistent;
        private readonly IDownloader _persistentDownloader;
        private readonly string _resultFilename;
        private readonly IFileOperations _fileOperations;

        public QualityInfoActionCreator(SingleVideoInfo videoInfo, IErrorHandler errorHandler, bool isPersistent, IDownloader persistentDownloader, string resultFilename, MediaPathCreator mediaPathCreator, int segmentsCount, IFileOperations fileOperations)
        {
            _videoInfo = videoInfo;
            // Any handler that is not a DownloaderErrorHandler, null included, is replaced by a
            // new DownloaderErrorHandler.
            _errorHandler = errorHandler as DownloaderErrorHandler ?? new DownloaderErrorHandler();
            _isPersistent = isPersistent;
            _persistentDownloader = persistentDownloader;
            _resultFilename = resultFilename;
            _fileOperations = fileOperations;
        }

        /// <summary>
        /// Null until one of the Visit overloads has run.
        /// </summary>
        public IDownloadAction DownloadAction { get; private set; }

        public void Visit(YouTubeQualityInfo youTubeQualityInfo)
        {
            var creator = CreateVisitor(youTubeQualityInfo);
            // The selection wraps the same quality as a Link starting at TimeSpan.Zero, with the
            // Download action and the quality's separate audio link.
            creator.Visit(new VideoWithAudioSelectionResult(_videoInfo, new Parsing.Link(youTubeQualityInfo, System.TimeSpan.Zero), _resultFilename, TaskAction.Download, null, System.TimeSpan.Zero, null, false, youTubeQualityInfo.AudioQualityInfo));
            DownloadAction = creator.Action;
        }

        public void Visit(QualityInfo qualityInfo)
        {
            var creator = CreateVisitor(qualityInfo);
            // The cast picks the VideoSelectionResult overload, so the visitor gets no selection
            // and works only from what its constructor received.
            creator.Visit((VideoSelectionResult)null);
            DownloadAction = creator.Action;
        }

        private DownloadActionCreatorVisitor CreateVisitor(QualityInfo qualityInfo)
        {
            // The earlier result file is deleted only for a download that is neither persistent
            // nor tied to an existing downloader; otherwise the file on disk is left in place.
            if (!_isPersistent && _persistentDownloader == null)
                _fileOperations.RemoveFile(_resultFilename);
            return new DownloadActionCreatorVisitor(_videoInfo, qualityInfo, _resultFilename, _errorHandler, _isPersistent, _persistentDownloader);
        }
    }
}
