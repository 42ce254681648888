/*
 * Runs a download and then a conversion step as one action. Only the download is started by the
 * caller; when it completes, the conversion is started automatically and becomes the target of
 * Start and Stop. State and Error are worked out again from both nested processes on every nested
 * state change. Completed is raised only once both report Finished. Progress, speed, size, temp
 * paths and pause/resume all come from or go to the download part alone.
 */
using System.Collections.Generic;
using System.Linq;
using VideoDownloader.Model.CustomEventArgs;
using VideoDownloader.Model.Errors;

namespace VideoDownloader.Model.Actions
{
    public class ConvertAfterDownloadAction : IDownloadAction
    {
        /// <summary>
        /// Runs second and is started by this class with no parameters once the download completes.
        /// </summary>
        private readonly IStatefulProcess _convertAction;
        private readonly IDownloadAction _downloadAction;
        /// <summary>
        /// Points at the download until it completes, then at the conversion; Start and Stop go to
        /// whichever is current.
        /// </summary>
        private IStatefulProcess _currentAction;
        private State _state;
        private double _progress;

        public ConvertAfterDownloadAction(IStatefulProcess convertAction, IDownloadAction downloadAction)
        {
            _convertAction = convertAction;
            _downloadAction = downloadAction;

            // Subscribed before the shared handlers so that, because delegates run in subscription
            // order, the conversion is already started when ActionOnCompleted checks whether both
            // processes are Finished.
            _currentAction = _downloadAction;

            _downloadAction.Completed += DownloadActionCompleted;

            SubscribeToDownloadActionEvents(_downloadAction);
            SubscribeToConvertActionEvents(_convertAction);

            // Raises StateChanged if the field's default differs from Initialized; UpdateState
            // then replaces it with the state derived from both nested processes.
            State = State.Initialized;
            UpdateState();
        }

        #region Subscription adapter methods

        private void SubscribeToDownloadActionEvents(IDownloadAction action)
        {
            action.StateChanged += ActionOnStateChanged;
            action.Completed += ActionOnCompleted;
            action.ProgressChanged += ActionOnProgressChanged;
        }

        /// <summary>
        /// The conversion reports no progress, so only its state and completion are forwarded.
        /// </summary>
        private void SubscribeToConvertActionEvents(IStatefulProcess statefulProcess)
        {
            statefulProcess.StateChanged += ActionOnStateChanged;
            statefulProcess.Completed += ActionOnCompleted;
        }

        #endregion

        #region Event handlers for nested actions

        private void ActionOnStateChanged(object sender, StateChangedEventArgs stateChangedEventArgs)
        {
            UpdateState();
        }

        private void UpdateState()
        {
            var actions = new List<IStatefulProcess> { _convertAction, _downloadAction };

            // Checks the conversion before the download, so if both are in error the conversion's
            // error wins. It is set before State so the StateChanged event raised by the setter
            // carries the new error.
            Error = actions.Where(action => action.State.IsError()).Select(action => action.Error).FirstOrDefault();

            State = actions.Select(action => action.State).GetForegroundStateWhenErrorImportant();
        }

        private void ActionOnCompleted(object sender, CompletedEventArgs completedEventArgs)
        {
            var actions = new List<IStatefulProcess> { _convertAction, _downloadAction };

            // Takes the result of whichever nested process just completed; a non-string result
            // throws InvalidCastException here.
            var outputFilename = (string)completedEventArgs.Result;

            // A download completing while the conversion is not yet Finished gets past this check
            // without raising Completed; the event fires only on the call where both are Finished.
            if (actions.Select(action => action.State).All(state => state == State.Finished))
            {
                State = State.Finished;
                OnCompleted(outputFilename);
            }
        }

        #endregion

        #region Event handlers and callers

        private void ActionOnProgressChanged(object sender, ProgressChangedEventArgs progressChangedEventArgs)
        {
            Progress = GetTotalProgress();
        }

        private double GetTotalProgress()
        {
            // Conversion time is not included, so this can reach its maximum while the mix is
            // still running.
            return _downloadAction.Progress;
        }

        private void OnProgressChanged(double progress)
        {
            var handler = ProgressChanged;
            if (handler != null)
            {
                handler(this, new ProgressChangedEventArgs(progress));
            }
        }

        private void DownloadActionCompleted(object sender, CompletedEventArgs e)
        {
            // Switched before the conversion starts, so a Stop arriving during the conversion
            // reaches it rather than the finished download.
            _currentAction = _convertAction;
            _convertAction.Start(null);
        }

        #endregion

        #region IDownloadAction

        public void Start(object parameters)
        {
            _currentAction.Start(parameters);
        }

        public void Stop()
        {
            _currentAction.Stop();
        }

        public void Restart()
        {
            // Always restarts the download, whatever part is current.
            _downloadAction.Restart();
        }

        public event StateChangedEventHandler StateChanged;

        public void OnStateChanged(State state, IError error = null)
        {
            var handler = StateChanged;

            if (handler != null)
            {
                handler(this, new StateChangedEventArgs(state, error));
            }
        }

        private void OnCompleted(string outputFilename)
        {
            var handler = Completed;

            if (handler != null)
            {
                handler(this, new CompletedEventArgs(outputFilename));
            }
        }

        public event CompletedEventHandler Completed;

        public State State
        {
            get { return _state; }
            // Skips the event when the value is unchanged, so repeated UpdateState calls with the
            // same derived state stay silent.
            private set
            {
                if (_state == value)
                {
                    return;
                }

                _state = value;
                OnStateChanged(_state, Error);
            }
        }

        public IError Error { get; private set; }

        public event ProgressChangedEventHandler ProgressChanged;

        public double Progress
        {
            get { return _progress; }
            // Unlike State, raises ProgressChanged on every set, even when the value is the same.
            private set
            {
                _progress = value;
                OnProgressChanged(_progress);
            }
        }

        public System.TimeSpan EstimatedTime
        {
            get { return _downloadAction.EstimatedTime; }
        }

        public List<string> TempPathes
        {
            get { return _downloadAction.TempPathes; }
        }

        public double Processed
        {
            get { return _downloadAction.Processed; }
        }

        public double Speed
        {
            get { return _downloadAction.Speed; }
        }

        public int SpeedLimit
        {
            set { _downloadAction.SpeedLimit = value; }
        }

        public void Wait()
        {
            // Refreshes the combined state from the nested processes before handing the call to
            // the download.
            UpdateState();
            _downloadAction.Wait();
        }

        public int Continue(int count)
        {
            UpdateState();
            return _downloadAction.Continue(count);
        }

        public void Pause()
        {
            // Only the download is paused; a running conversion is not affected.
            _downloadAction.Pause();
        }

        public void Resume()
        {
            _downloadAction.Resume();
        }

        #endregion
    }
}
