/*
 * Read-only view for quality selection: it exposes a media file's duration, audio link and video
 * info, plus an automation flag.
 */
using System;

using VideoDownloader.Model.Parsing;
using AlvaLin;

namespace VideoDownloader.Model {
    public class QualitySelectModel {
        private bool _isAutomationEnabled;
        private readonly MediaFile _mediaFile;
        private readonly AbstractInfo _videoInfo;

        /// <summary>
        /// mediaFile is stored without a null check, so every property except IsAutomation would
        /// throw on read if it were null.
        /// </summary>
        public QualitySelectModel(bool isAutomationEnabled, MediaFile mediaFile) {
            _isAutomationEnabled = isAutomationEnabled;
            _mediaFile = mediaFile;
		}

		public bool IsAutomation {
			get { return _isAutomationEnabled; }            
		}

		public TimeSpan Duration {
			get { return _mediaFile.Duration; }            
		}

		public Link AudioLink {
			get { return _mediaFile.AudioLink; }            
		}

		public AbstractInfo VideoInfo {
			get { return _mediaFile.VideoInfo; }            
		}		
    }
}
