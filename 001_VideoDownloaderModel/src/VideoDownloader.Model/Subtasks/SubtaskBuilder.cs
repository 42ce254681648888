/*
 * A fluent builder gathers the parts of a subtask and then creates one of four kinds from them.
 * Each With method stores one value and returns the same builder, so calls can be chained. A Build
 * method then passes the stored values to the matching subtask constructor. Any value that was
 * never set reaches the constructor as null, or as 0 for the list number.
 */
using AlvaLin;
using VideoDownloader.Model.TaskParameter;
namespace VideoDownloader.Model.Subtasks
{
    /// <summary>
    /// One builder can serve several builds. Each Build call reads the current fields, so later
    /// With calls change only the subtasks built after them.
    /// </summary>
    public class SubtaskBuilder
    {
        private ISubtaskInfo _subtaskInfo;
        private AbstractSelectionResult _selectionResult;
        private string _fileName;
        private QualityInfo _qualityInfo;
        private int _numberOfVideoInList;
        private SingleVideoInfo _info;

        public SubtaskBuilder WithSubtaskInfo(ISubtaskInfo subtaskInfo)
        {
            _subtaskInfo = subtaskInfo;
            return this;
        }

        public SubtaskBuilder WithSelectionResult(AbstractSelectionResult selectionResult)
        {
            _selectionResult = selectionResult;
            return this;
        }

        public SubtaskBuilder WithFileName(string fileName)
        {
            _fileName = fileName;
            return this;
        }

        public SubtaskBuilder WithQualityInfo(QualityInfo qualityInfo)
        {
            _qualityInfo = qualityInfo;
            return this;
        }

        public SubtaskBuilder WithNumberOfVideoInList(int numberOfVideoInList)
        {
            _numberOfVideoInList = numberOfVideoInList;
            return this;
        }

        public SubtaskBuilder WithInfo(SingleVideoInfo info)
        {
            _info = info;
            return this;
        }

        /// <summary>
        /// Unlike the other three builds, this one does not pass the number of the video in the
        /// list.
        /// </summary>
        public ISubtask BuildDownloadOnly()
        {
            return new DownloadOnlySubtask(_subtaskInfo, _selectionResult,
                                           _fileName, _qualityInfo, _info);
        }

        public ISubtask BuildDownloadAndExtract()
        {
            return new DownloadAndExtractSubtask(_subtaskInfo, _selectionResult,
                                                 _fileName, _qualityInfo, _numberOfVideoInList, _info);
        }

        public ISubtask BuildDownloadAndConvert()
        {
            return new DownloadAndConvertSubtask(_subtaskInfo, _selectionResult,
                                                    _fileName, _qualityInfo, _numberOfVideoInList, _info);
        }

        public ISubtask BuildDownloadAndConvertWithLogo()
        {
            return new DownloadAndConvertWithLogoSubtask(_subtaskInfo, _selectionResult,
                                                _fileName, _qualityInfo, _numberOfVideoInList, _info);
        }
    }
}
