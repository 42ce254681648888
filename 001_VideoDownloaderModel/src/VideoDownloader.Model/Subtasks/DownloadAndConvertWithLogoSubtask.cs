/*
 * Builds a download-and-convert subtask whose conversion step adds a logo, reusing all other
 * behaviour of DownloadAndConvertSubtask.
 */
using AlvaLin;
using VideoDownloader.Model.Actions;
using VideoDownloader.Model.TaskParameter;

namespace VideoDownloader.Model.Subtasks
{
    public class DownloadAndConvertWithLogoSubtask : DownloadAndConvertSubtask
    {
        public DownloadAndConvertWithLogoSubtask(ISubtaskInfo subtaskInfo, AbstractSelectionResult selectionResult, string filename, QualityInfo qualityInfo, int numberOfVideoInList, SingleVideoInfo info)
            : base(subtaskInfo, selectionResult, filename, qualityInfo, numberOfVideoInList, info)
        {
        }

        protected override void InitializeConvertActionInternal()
        {
            // Replaces the base conversion action with the logo-adding one, using the base class's
            // temp path, output name, conversion type and quality.
            _convertAction =
                new ConvertActionWithLogo(_tempPath, _outputName, _conversionType, _qualityInfo);
        }
    }
}
