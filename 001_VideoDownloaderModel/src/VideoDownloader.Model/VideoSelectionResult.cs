/*
 * Carries one video chosen by the user. The base class holds the output path, output type, action,
 * info and persistent parameters. This class adds the duration, the chosen quality and an
 * automation flag. Visit passes the instance to a selection-result visitor.
 */
using System;
using VideoDownloader.Model;
using VideoDownloader.Model.Utils;
using AlvaLin;
using VideoDownloader.Model.Enums;
using VideoDownloader.Model.Parsing;
using VideoDownloader.Model.TaskParameter;
using VideoDownloader.Model.Tasks;
using VideoDownloader.Tools;

namespace VideoDownloader.Model
{
    public class VideoSelectionResult : AbstractSelectionResult
    {
        private readonly TimeSpan _duration;
        private readonly QualityInfo _selectedQuality;
        /// <summary>
        /// Defaults to false when the caller omits the last constructor argument.
        /// </summary>
        private readonly bool _isAutomationEnabled;

        public VideoSelectionResult(AbstractInfo videoInfo,
            Link link,
            string outputPath,
            TaskAction action,
            OutputType outputType,
            TimeSpan duration,
            PersistentParameters persistentParameters,
            bool needToExportToiTunes,
            bool isAutomationEnabled = false)
            : base(needToExportToiTunes, outputPath, outputType, action, videoInfo, persistentParameters)
        {
            _duration = duration;
            // Only link.DownloadInfo is kept and the Link itself is not stored, so link must not
            // be null.
            _selectedQuality = link.DownloadInfo;
            _isAutomationEnabled = isAutomationEnabled;
        }

        public TimeSpan Duration
        {
            get
            {
                return _duration;
            }
        }

        public QualityInfo QualityInfo
        {
            get
            {
                return _selectedQuality;
            }
        }

        public bool IsAutomationEnabled
        {
            get
            {
                return _isAutomationEnabled;
            }
        }

        /// <summary>
        /// Passing this with its static type lets the compiler pick the visitor's
        /// VideoSelectionResult overload, which gives type-specific handling without casts.
        /// </summary>
        public override void Visit(ISelectionResultVisitor visitor)
        {
            visitor.Visit(this);
        }        
    }
}
