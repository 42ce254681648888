/*
 * Serves as the base for the task parameter types. It wraps a selection result and a subtask info,
 * and exposes the selection's action, video info, quality map, persisted parameters and export
 * flag. Nothing is copied out of the selection result. The quality map and persisted parameters
 * setters therefore change that object, and every holder of the same result sees the change.
 */
using System.Collections.Generic;
using AlvaLin;
using VideoDownloader.Model.Enums;

namespace VideoDownloader.Model.TaskParameter
{
    [System.Serializable]
    public class TaskParameters
    {
        private readonly AbstractSelectionResult _selectionResult;

        public TaskParameters(AbstractSelectionResult selectionResult, ISubtaskInfo info)
        {
            _selectionResult = selectionResult;
            _info = info;
        }

        /// <summary>
        /// Each derived constructor shown assigns this after the base constructor has stored the
        /// selection result. Reads return the dictionary the selection result itself holds.
        /// </summary>
        public Dictionary<SingleVideoInfo, QualityInfo> VideoQualityInfoMap
        {
            get { return _selectionResult.VideoQualityInfoMap; }
            set { _selectionResult.VideoQualityInfoMap = value; }
        }

        public AbstractSelectionResult SelectionResult { get { return _selectionResult; } }

        private readonly ISubtaskInfo _info;
        public ISubtaskInfo Info { get { return _info; } }

        public TaskAction Action
        {
            get
            {
                return _selectionResult.SelectedAction;
            }
        }

        public AbstractInfo VideoInfo
        {
            get
            {
                return _selectionResult.AbstractVideoInfo;
            }
        }

        public PersistentParameters PersistedParameters
        {
            get
            {
                return _selectionResult.PersistentParameters;
            }
            set
            {
                _selectionResult.PersistentParameters = value;
            }
        }

        public bool NeedToExportToiTunes
        {
            get
            {
                return _selectionResult.NeedToExportToiTunes;
            }
        }
    }
}
