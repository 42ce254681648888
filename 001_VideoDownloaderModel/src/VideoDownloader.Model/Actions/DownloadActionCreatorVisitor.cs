/*
 * Picks and builds the download action that matches the kind of selection result passed to it,
 * using the video, quality, target path and error handler given to its constructor. A video-only
 * result becomes one download straight to the target path. A video-with-audio result becomes two
 * downloads into temp files, followed by a mix into the target path. Playlists are rejected.
 */
using System;
using AlvaLin;
using MyDownloader.Core;
using VideoDownloader.Model.ErrorHandlers;

namespace VideoDownloader.Model.Actions
{
    public class DownloadActionCreatorVisitor : ISelectionResultVisitor
    {
        private readonly SingleVideoInfo _videoInfo;
        private readonly QualityInfo _qualityInfo;
        private readonly string _path;
        private readonly DownloaderErrorHandler _errorHandler;
        private readonly bool _isPersistent;
        private readonly IDownloader _downloader;

        public DownloadActionCreatorVisitor(SingleVideoInfo videoInfo, QualityInfo qualityInfo, string path, DownloaderErrorHandler errorHandler, bool isPersistent, IDownloader downloader = null)
        {
            _videoInfo = videoInfo;
            _qualityInfo = qualityInfo;
            _path = path;
            _errorHandler = errorHandler;
            _isPersistent = isPersistent;
            _downloader = downloader;
        }

        /// <summary>
        /// Stays null until one of the Visit overloads that builds an action has run.
        /// </summary>
        public IDownloadAction Action { get; private set; }

        public void Visit(PlaylistSelectionResult selectionResult)
        {
            throw new NotSupportedException("A playlist selection cannot be turned into a single download action.");
        }

        public void Visit(VideoSelectionResult selectionResult)
        {
            // The downloader may be null, since the constructor's default for it is null.
            Action = new DownloadAction(_videoInfo, _qualityInfo, _path, _errorHandler, _isPersistent, _downloader);
        }

        public void Visit(VideoWithAudioSelectionResult selectionResult)
        {
            // Each stream gets its own random temp path so that the two downloads never write to
            // the same file.
            var videoPath = MediaPathCreator.CreateRandomPathInTempFolder();
            var audioPath = MediaPathCreator.CreateRandomPathInTempFolder();
            var videoDownloadAction = new DownloadAction(_videoInfo, _qualityInfo, videoPath, _errorHandler, _isPersistent, _downloader);
            // The audio stream is described only by the audio quality from the selection, paired
            // with a new empty SingleVideoInfo.
            var audioDownloadAction = new DownloadAction(new SingleVideoInfo(), selectionResult.AudioQualityInfo, audioPath, _errorHandler, _isPersistent, _downloader);

            var mixAction = new VideoAudioMixAction(videoPath, audioPath, _path, new FfmpegHelper());

            // The compositor groups both downloads into one download action, so the mix starts
            // only after that combined action completes.
            Action = new ConvertAfterDownloadAction(mixAction, new DownloadActionCompositor { videoDownloadAction, audioDownloadAction });
        }
    }
}
