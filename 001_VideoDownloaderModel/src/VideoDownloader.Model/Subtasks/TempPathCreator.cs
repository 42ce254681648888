/*
 * Picks a temporary output path according to the kind of quality info visited. TempPath stays null
 * until Visit runs.
 */
using AlvaLin;

namespace VideoDownloader.Model.Subtasks
{
    public class TempPathCreator : IQualityInfoVisitor
    {
        private readonly string _tempOutputName;

        public TempPathCreator(string tempOutputName)
        {
            _tempOutputName = tempOutputName;
        }

        public string TempPath { get; private set; }

        #region IQualityInfoVisitor implementation

        /// <summary>
        /// YouTube quality info takes its path from ActionCompositor instead.
        /// </summary>
        public void Visit(YouTubeQualityInfo youTubeQualityInfo)
        {
            TempPath = ActionCompositor.GetTempPath();
        }

        public void Visit(AlvaLin.QualityInfo qualityInfo)
        {
            TempPath = _tempOutputName;
        }

        #endregion
    }
}
