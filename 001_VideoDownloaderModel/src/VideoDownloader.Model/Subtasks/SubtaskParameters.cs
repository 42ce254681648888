/*
 * Holds the settings for one download subtask as a plain value type, and builds them from a
 * single-video task's parameters by copying its video, quality, output name, action, conversion
 * type, info and persisted parameters.
 */
using AlvaLin;
using VideoDownloader.Model.Conversion;
using VideoDownloader.Model.Enums;
using VideoDownloader.Model.TaskParameter;

namespace VideoDownloader.Model.Subtasks
{
    public struct SubtaskParameters
    {
        public SingleVideoInfo VideoInfo;
        public QualityInfo QualityInfo;
        public string OutputName;
        public TaskAction FinalAction;
        public ConversionType ConversionType;
        public ISubtaskInfo Info;
        public PersistentParameters PersistentParameters;
        public int NumberOfVideoInList;
        public bool IsFromList;
        public PlaylistQuality PlaylistQuality;

        /// <summary>
        /// Leaves NumberOfVideoInList at 0, IsFromList false and PlaylistQuality at its default, so
        /// a result built here describes a standalone video unless the caller sets those
        /// afterwards.
        /// </summary>
        public static SubtaskParameters FromVideoTaskParameters(VideoTaskParameters videoTaskParameters)
        {
            return new SubtaskParameters
                       {
                           VideoInfo = videoTaskParameters.SingleVideoInfo,
                           QualityInfo = videoTaskParameters.QualityInfo,
                           OutputName = videoTaskParameters.OutputName,
                           FinalAction = videoTaskParameters.Action,
                           ConversionType = videoTaskParameters.ConversionType,
                           Info = videoTaskParameters.Info,
                           PersistentParameters = videoTaskParameters.PersistedParameters
                       };
        }
    }
}
