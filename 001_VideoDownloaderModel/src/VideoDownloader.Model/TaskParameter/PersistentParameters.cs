/*
 * Holds the state needed to resume one subtask: the action to start from, its temporary file
 * names, whether it already finished, and an optional info object. The parameterless constructor
 * gives a non-persistent instance that starts at Download with an empty file list, and the shared
 * NotPersistent instance is one of these. The other constructor always marks the instance
 * persistent and copies the given names into a new list.
 */
using System.Collections.Generic;
using System.Linq;
using VideoDownloader.Model.Enums;
using VideoDownloader.Model.Tasks;

namespace VideoDownloader.Model.TaskParameter
{
    [System.Serializable]
    public class PersistentParameters
    {
        /// <summary>
        /// Every caller gets the same object, so the TempFilenames list of this instance is shared
        /// among all of them.
        /// </summary>
        public static PersistentParameters NotPersistent
        {
            get
            {
                return _notPersistent;
            }
        }

        private static PersistentParameters _notPersistent = new PersistentParameters();

        public PersistentParameters()
        {
            _info = null;
            _isPersistent = false;
            _isFinished = false;
            _startAction = TaskAction.Download;
            _tempFilenames = new List<string>();
        }

        public PersistentParameters(TaskAction startAction, IEnumerable<string> tempFilename, bool isFinished = false, ISubtaskInfo info = null)
        {
            _info = info;
            _isPersistent = true;
            _startAction = startAction;
            _isFinished = isFinished;
            // ToList makes a separate list, so later changes to the caller's sequence do not reach
            // this instance; a null sequence throws here.
            _tempFilenames = tempFilename.ToList();
        }

        public ISubtaskInfo Info
        {
            get
            {
                return _info;
            }
        }

        public bool IsPersistent
        {
            get
            {
                return _isPersistent;
            }
        }

        public TaskAction StartAction
        {
            get
            {
                return _startAction;
            }
        }

        public List<string> TempFilenames
        {
            get
            {
                return _tempFilenames;
            }
        }

        public bool IsFinished
        {
            get
            {
                return _isFinished;
            }
        }

        private ISubtaskInfo _info;
        private bool _isPersistent;
        private TaskAction _startAction;
        private readonly bool _isFinished;
        private List<string> _tempFilenames;
    }
}
