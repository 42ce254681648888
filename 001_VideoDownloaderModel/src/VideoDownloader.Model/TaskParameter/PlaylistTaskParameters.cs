/*
 * Exposes a playlist selection as task parameters, reading the output type, folder, conversion
 * type, video list and chosen playlist quality straight from the selection result. The constructor
 * resets the shared quality map to an empty one and adds no entries.
 */
using System;
using System.Collections.Generic;
using AlvaLin;
using VideoDownloader.Model.Conversion;

namespace VideoDownloader.Model.TaskParameter
{
    [System.Serializable]
    public class PlaylistTaskParameters : TaskParameters
    {
        private readonly PlaylistSelectionResult _selectionResult;

        public PlaylistTaskParameters(PlaylistSelectionResult selectionResult, ISubtaskInfo info)
            : base(selectionResult, info)
        {
            _selectionResult = selectionResult;
            VideoQualityInfoMap = new Dictionary<SingleVideoInfo, QualityInfo>();
        }

        /// <summary>
        /// The constructor does not set this, so it stays null until a caller assigns it.
        /// </summary>
        public List<PersistentParameters> SubtasksPersistentParameters { get; set; }

        public OutputType OutputType
        {
            get
            {
                return _selectionResult.OutputType;
            }
        }

        public string OutputFolder
        {
            get
            {
                return _selectionResult.OutputPath;
            }
        }

        public ConversionType ConversionType
        {
            get
            {
                return _selectionResult.OutputType.ToConversionType();
            }
        }

        /// <summary>
        /// Casts the video info to ListVideoInfo on each read and returns that object's own list
        /// rather than a copy.
        /// </summary>
        public List<SingleVideoInfo> VideoInfos { get { return ((ListVideoInfo)_selectionResult.AbstractVideoInfo).m_videoInfo; } }
        public PlaylistQuality SelectedQuality { get { return _selectionResult.SelectedQuality; } }
    }
}
