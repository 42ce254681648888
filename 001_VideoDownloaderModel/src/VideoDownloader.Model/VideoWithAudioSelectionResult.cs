/*
 * Selection result for a video that also carries a chosen audio quality, passing every other value
 * unchanged to VideoSelectionResult.
 */
using System;

namespace VideoDownloader.Model
{
    public class VideoWithAudioSelectionResult : VideoSelectionResult
    {
        /// <summary>
        /// Set once in the constructor and exposed read-only through AudioQualityInfo.
        /// </summary>
        private readonly AlvaLin.QualityInfo _selectedAudioQuality;

        public VideoWithAudioSelectionResult(
            AlvaLin.AbstractInfo videoInfo,
            Parsing.Link link,
            string outputPath,
            Enums.TaskAction action,
            OutputType outputType,
            TimeSpan duration,
            TaskParameter.PersistentParameters persistentParameters,
            bool needToExportToiTunes,
            AlvaLin.QualityInfo selectedAudioQuality)
            :
                base(
                    videoInfo,
                    link,
                    outputPath,
                    action,
                    outputType,
                    duration,
                    persistentParameters,
                    needToExportToiTunes)
        {
            _selectedAudioQuality = selectedAudioQuality;
        }

        public AlvaLin.QualityInfo AudioQualityInfo
        {
            get { return _selectedAudioQuality; }
        }

        /// <summary>
        /// Overriding is what makes double dispatch work: here this has the static type
        /// VideoWithAudioSelectionResult, so overload resolution picks the visitor's most specific
        /// Visit for it.
        /// </summary>
        public override void Visit(ISelectionResultVisitor visitor)
        {
            visitor.Visit(this);
        }
    }
}
