/*
 * Exposes a single-video selection as task parameters. It seeds the shared quality map with
 * exactly one entry: the selected video paired with its selected quality.
 */
using System.Collections.Generic;
using VideoDownloader.Model.Conversion;
using AlvaLin;

namespace VideoDownloader.Model.TaskParameter
{
    public class VideoTaskParameters : TaskParameters
    {
        private readonly VideoSelectionResult _selectionResult;

        public VideoTaskParameters(VideoSelectionResult selectionResult, ISubtaskInfo info)
            : base(selectionResult, info)
        {
            // This has to run before the map is built, because the SingleVideoInfo and QualityInfo
            // getters used for the key and value read this field.
            _selectionResult = selectionResult;
            VideoQualityInfoMap = new Dictionary<SingleVideoInfo, QualityInfo>
                                      {
                                          {SingleVideoInfo, QualityInfo},
                                      };
        }

        public ConversionType ConversionType
        {
            get
            {
                return _selectionResult.OutputType.ToConversionType();
            }
        }

        public SingleVideoInfo SingleVideoInfo
        {
            get
            {
                // Throws InvalidCastException if the selection holds some other kind of video
                // info.
                return (SingleVideoInfo)_selectionResult.AbstractVideoInfo;
            }
        }

        public QualityInfo QualityInfo
        {
            get
            {
                return _selectionResult.QualityInfo;
            }
        }

        public string OutputName
        {
            get
            {
                return _selectionResult.OutputPath;
            }
        }
    }
}
