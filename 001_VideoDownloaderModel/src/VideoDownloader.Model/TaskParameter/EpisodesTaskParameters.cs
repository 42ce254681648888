/*
 * Builds the task parameters for a set of episodes. The selection result's video info is read as a
 * full episode list, and each episode is paired with its own quality entry whose ID matches the
 * quality chosen in the selection. The pairs go into the selection result's quality map through
 * the base property, which replaces whatever map it held.
 */
using System.Collections.Generic;
using System.Linq;
using AlvaLin;
using VideoDownloader.Model.Conversion;

namespace VideoDownloader.Model.TaskParameter
{
    public class EpisodesTaskParameters : TaskParameters
    {
        private readonly VideoSelectionResult _selectionResult;

        public EpisodesTaskParameters(VideoSelectionResult selectionResult, ISubtaskInfo info)
            : base(selectionResult, info)
        {
            _selectionResult = selectionResult;
            // The map has to exist before InitQualityInfoDictionary runs, because that method only
            // adds to it.
            VideoQualityInfoMap = new Dictionary<SingleVideoInfo, QualityInfo>();
            InitQualityInfoDictionary(_selectionResult.QualityInfo);
        }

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

        private void InitQualityInfoDictionary(QualityInfo qualityInfo)
        {
            foreach (var videoInfo in ((FullEpisodeInfo)_selectionResult.AbstractVideoInfo).m_videoInfo)
            {
                var qInfo = GetQualityInfoByQualityId(videoInfo.VideoLink, qualityInfo);
                // An episode offering no quality with the chosen ID is left out of the map. A
                // second episode equal to one already added would make Add throw.
                if (qInfo != null)
                {
                    VideoQualityInfoMap.Add(videoInfo, qInfo);
                }
            }
        }

        private static QualityInfo GetQualityInfoByQualityId(IEnumerable<QualityInfo> qualities, QualityInfo qualityInfo)
        {
            return qualities.FirstOrDefault(quality => quality.m_qualityID == qualityInfo.m_qualityID);
        }
    }
}
