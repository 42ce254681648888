/*
 * Selection result for a whole playlist. The result list goes to the base as AbstractVideoInfo,
 * while the original list and the chosen quality are kept here. Visit sends the object to the
 * visitor's playlist overload.
 */
using System.Collections.Generic;

using AlvaLin;

namespace VideoDownloader.Model {
    [System.Serializable]
    public class PlaylistSelectionResult : AbstractSelectionResult {
        private readonly ListVideoInfo _originalListVideoInfo;
		private readonly PlaylistQuality _selectedQuality;

        /// <summary>
        /// The output folder becomes the base OutputPath.
        /// </summary>
        public PlaylistSelectionResult(ListVideoInfo originalListVideoInfo, 
            ListVideoInfo resultListVideoInfo, 
            string outputFolder, 
            OutputType outputType, 
            Enums.TaskAction selectedAction, 
            bool needToExportToiTunes, 
            PlaylistQuality selectedQuality, 
            TaskParameter.PersistentParameters persistentParameters) : base(needToExportToiTunes, 
                outputFolder, 
                outputType, 
                selectedAction, 
                resultListVideoInfo,
                persistentParameters) {

            _originalListVideoInfo = originalListVideoInfo;
            _selectedQuality = selectedQuality;
        }

        public ListVideoInfo OriginalListVideoInfo { 
            get { return _originalListVideoInfo; }
        }

        public PlaylistQuality SelectedQuality { 
            get { return _selectedQuality; }
        }

        /// <summary>
        /// The constructor does not set this list, so it stays null until assigned.
        /// </summary>
        public List<TaskParameter.PersistentParameters> SubtasksPersistentParameters { get; set; }

        public override void Visit(ISelectionResultVisitor visitor) {
            // Overload resolution on the static type PlaylistSelectionResult picks the visitor's
            // matching method.
            visitor.Visit(this);
        }
    }
}
