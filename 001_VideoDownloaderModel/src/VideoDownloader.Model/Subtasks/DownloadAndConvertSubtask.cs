/*
 * Runs one video through two phases: a download action writes the media to a temp path, then a
 * convert action turns that temp file into the output file. InitActions builds both actions up
 * front, and _currentAction points at whichever phase is active. Pause, Resume, Wait, SpeedLimit
 * and Speed forward to the active action when it supports the matching interface. Download events
 * update progress and state until the download completes; completion detaches them, raises
 * QueueItemCompleted and hands the convert action to the shared conversion queue. Persistent
 * parameters can resume straight into conversion when the temp file from an earlier run still
 * exists.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using VideoDownloader.Common;
using VideoDownloader.Tools.Mediator;
using VideoDownloader.Common.Tools;
using VideoDownloader.Model;
using VideoDownloader.Model.Actions;
using VideoDownloader.Model.CustomEventArgs;
using VideoDownloader.Model.ErrorHandlers;
using VideoDownloader.Model.Errors;
using AlvaLin;
using VideoDownloader.Model.Conversion;
using VideoDownloader.Model.Enums;
using VideoDownloader.Model.TaskManagers;
using VideoDownloader.Model.TaskParameter;


namespace VideoDownloader.Model.Subtasks
{
    public class DownloadAndConvertSubtask : ISubtask
    {
        public event ProgressChangedEventHandler ProgressChanged;
        public event StateChangedEventHandler StateChanged;
        public event CompletedEventHandler Completed;
        public event ActionChangedEventHandler ActionChanged;
        public event QueueItemCompletedEventHandler QueueItemCompleted;
        public event QueueItemReadyToStartEventHandler QueueItemReadyToStart;
        public event SizeChangedEventHandler SizeChanged;

        private readonly SingleVideoInfo _videoInfo;
        private readonly bool _isPersistent;

        /// <summary>
        /// Phase to resume from: taken from the persistent parameters, or Download for a fresh
        /// task. Only CanRestoreConversion reads it.
        /// </summary>
        private TaskAction _startAction;

        /// <summary>
        /// Action that events and forwarded calls go to. StartConversion switches it from the
        /// download action to _convertAction.
        /// </summary>
        private IAction _currentAction;
        
        private IDownloadAction _downloadAction;


        private State _state = State.Initialized;
        private double _processed;
        private IError _error;
        private double _progress;

        protected readonly QualityInfo _qualityInfo;
        protected readonly string _outputName;
        protected readonly ConversionType _conversionType;
        protected ConvertAction _convertAction;
        /// <summary>
        /// Intermediate file that the download writes and the conversion reads. For a persistent
        /// task it is the TempFilenames entry at this video's position in the list.
        /// </summary>
        protected string _tempPath;

        public DownloadAndConvertSubtask(ISubtaskInfo subtaskInfo, AbstractSelectionResult selectionResult, string filename, QualityInfo qualityInfo, int numberOfVideoInList, SingleVideoInfo info)
        {
            Info = subtaskInfo;
            _videoInfo = info;
            _qualityInfo = qualityInfo;

            _outputName = filename;

            // Persistent parameters resume an earlier task. They supply the existing temp file and
            // the phase to resume from, instead of a new random path and Download.
            _isPersistent = selectionResult.PersistentParameters.IsPersistent;
            if (_isPersistent)
            {
                _tempPath = selectionResult.PersistentParameters.TempFilenames[numberOfVideoInList];
                _startAction = selectionResult.PersistentParameters.StartAction;
            }
            else
            {
                _startAction = TaskAction.Download;
                _tempPath = GetTempPath();
            }

            _conversionType = selectionResult.OutputType.ToConversionType();

            // Each instance registers for the mediator's SignalReceived message, so a conversion
            // in progress can be stopped and its partial output deleted.
            Mediator.Instance.Register(ClearFilesOnAppClosing, ViewModelMessage.SignalReceived);

            // Must run after _tempPath and _startAction are set, because both actions are built
            // from the temp path and the start phase picks the current action.
            InitActions();
        }

        /// <summary>
        /// Handles the mediator signal. Only a conversion that has not finished is stopped and its
        /// output deleted; during the download phase nothing is touched here.
        /// </summary>
        private void ClearFilesOnAppClosing(object obj)
        {
            if (State != State.Finished && _currentAction is ConvertAction)
            {
                (_currentAction as IPlayable).Stop();
                RemoveOutputFile();
            }
        }


        #region public members

        public void Pause()
        {
            if (_currentAction is IPausable)
            {
                (_currentAction as IPausable).Pause();
            }
        }

        public void Resume()
        {
            if (_currentAction is IPausable)
            {
                (_currentAction as IPausable).Resume();
            }
        }

        public void Wait()
        {
            if (_currentAction is IWaitable)
            {
                (_currentAction as IWaitable).Wait();
            }
        }

        /// <summary>
        /// Returns 0 when the current action isn't IWaitable.
        /// </summary>
        public int Continue(int count)
        {
            return (_currentAction as IWaitable)?.Continue(count) ?? 0;
        }

        /// <summary>
        /// A resumed task whose current action is the conversion is put on the conversion queue
        /// rather than started directly, the same path taken after a fresh download completes. The
        /// parameters are not used in that case.
        /// </summary>
        public void Start(object parameters)
        {
            if (_isPersistent && CurrentAction == TaskAction.Convert)
            {
                StartConversion();
                return;
            }

            (_currentAction as IPlayable).Start(parameters);
        }

        /// <summary>
        /// Unless the subtask already finished, the output file is deleted on a thread-pool thread,
        /// so a stopped task leaves no partial output but a completed one keeps it. Convert events
        /// are detached even when the download was the current action.
        /// </summary>
        public void Stop()
        {
            _currentAction.Stop();

            if (State != State.Finished)
            {
                ThreadPool.QueueUserWorkItem(_ => RemoveOutputFile());
            }

            UnsubscribeFromConvertActionEvents();
        }

        /// <summary>
        /// Only takes effect while the current action exposes IDownloadInfo. The value isn't
        /// stored, so it is not reapplied to actions created later.
        /// </summary>
        public int SpeedLimit
        {
            set
            {
                if (_currentAction is IDownloadInfo)
                {
                    ((_currentAction as IDownloadInfo)).SpeedLimit = value;
                }
            }
        }
        #endregion public members

        private void UnsubscribeFromConvertActionEvents()
        {
            _convertAction.ProgressChanged -= ConvertActionProgressChanged;
            _convertAction.Completed -= ConvertActionCompleted;
            _convertAction.StateChanged -= ConvertActionStateChanged;
        }

        /// <summary>
        /// Deletes the final output file, not the temp file at _tempPath.
        /// </summary>
        private void RemoveOutputFile()
        {
            Trace.WriteLine("Tryiing to remove output file");
            FileOperations.RemoveFile(_outputName, 500);
        }

        /// <summary>
        /// A restart during download rebuilds both actions; a restart during conversion rebuilds
        /// only the conversion and keeps the downloaded temp file. Any other current action makes
        /// this a no-op.
        /// </summary>
        public void Restart()
        {
            if (CurrentAction == TaskAction.Download)
            {
                RestartFromDownloadAction();
            }
            else if (CurrentAction == TaskAction.Convert)
            {
                RestartOnlyConversion();
            }
        }

        /// <summary>
        /// Maps each phase onto half of the 0 to 100 range: a download Progress of 40 gives 20, and
        /// a convert Progress of 40 gives 70. Progress is reset to 0 when the download completes,
        /// so the total continues upward from 50.
        /// </summary>
        public double TotalProgress => CurrentAction == TaskAction.Download ? Progress / 2 : 50 + Progress / 2;

        public double Size => _qualityInfo.m_size;

        public ISubtaskInfo Info { get; private set; }

        /// <summary>
        /// The old convert action is stopped and detached before a new one is created, so its late
        /// events can't change this subtask's progress or state. The new action goes back through
        /// the conversion queue.
        /// </summary>
        private void RestartOnlyConversion()
        {
            _convertAction.Stop();
            UnsubscribeFromConvertActionEvents();

            InitializeConvertAction();

            StartConversion();
        }

        /// <summary>
        /// Stop deletes the partial output. InitActions then builds fresh actions and reselects the
        /// current one, so start phase Convert with a surviving temp file resumes at conversion.
        /// </summary>
        private void RestartFromDownloadAction()
        {
            Stop();

            InitActions();

            Start(null);
        }

        #region Properties

        public double Progress => _progress;

        public TaskAction CurrentAction => _currentAction.ToTaskAction();

        public TimeSpan EstimatedTime => _currentAction.EstimatedTime;

        public IError Error => _error;

        public double Processed => _processed;

        /// <summary>
        /// Own temp path first, followed by any temp paths the download action reports.
        /// </summary>
        public List<string> TempPathes => new[] { _tempPath }.Concat(_downloadAction.TempPathes).ToList();

        public double Speed => (_currentAction as IDownloadInfo)?.Speed ?? 0;

        public State State => _state;

        #endregion Properties

        #region init actions

        /// <summary>
        /// Builds a random file name inside the downloader's temp folder under the system temp
        /// directory. The file is not created here.
        /// </summary>
        private static string GetTempPath()
        {
            string path = Path.GetTempPath();
            string randomName = Path.GetRandomFileName();
            return Path.Combine(path, ModelResources.DownloaderTempFolderName, randomName);
        }

        private void InitActions()
        {
            InitializeDownloadAction();
            InitializeConvertAction();

            // Conversion is chosen only when resuming at Convert and the temp file survived;
            // otherwise the task starts again from the download.
            _currentAction = CanRestoreConversion() ? _convertAction : (IAction) _downloadAction;
        }

        private bool CanRestoreConversion()
        {
            return _startAction == TaskAction.Convert && File.Exists(_tempPath);
        }

        #region Convert

        /// <summary>
        /// Virtual so a derived subtask can build a different conversion action. It must assign
        /// _convertAction, because the caller subscribes to it right afterwards.
        /// </summary>
        protected virtual void InitializeConvertActionInternal()
        {
            _convertAction = new ConvertAction(_tempPath, _outputName, _conversionType, _qualityInfo);
        }

        private void InitializeConvertAction()
        {
            InitializeConvertActionInternal();
            SubscribeToConvertActionEvents();
        }

        #endregion
        #region Download

        private void InitializeDownloadAction()
        {
            var downloaderErrorHandler = new DownloaderErrorHandler();

            // The creator is applied to the quality info as a visitor, which decides the download
            // action for this quality. DownloadAction is read only after Visit returns.
            var creator = new QualityInfoActionCreator(_videoInfo, downloaderErrorHandler, _isPersistent, null, 
                _tempPath, new MediaPathCreator(ModelResources.DownloaderTempFolderName), ApplicationSettings.Instance.SegmentsCount, new SimpleFileOperations());

            _qualityInfo.Visit(creator);
            _downloadAction = creator.DownloadAction;

            SubscribeToDownloadActionEvents();
        }

        private void SubscribeToDownloadActionEvents()
        {
            _downloadAction.Completed += DownloadActionCompleted;
            _downloadAction.StateChanged += DownloadActionStateChanged;
            _downloadAction.ProgressChanged += DownloadActionProgressChanged;
        }

        private void DownloadActionProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            _progress = e.Progress;

            // Processed comes from the current action, not from the event, and only when that
            // action reports download info.
            if (_currentAction is IDownloadInfo)
            {
                _processed = (_currentAction as IDownloadInfo).Processed;
            }

            OnProgressChanged(_progress);
        }

        /// <summary>
        /// Finished is not forwarded, because the subtask only finishes after conversion;
        /// DownloadActionCompleted handles the end of the download.
        /// </summary>
        private void DownloadActionStateChanged(object sender, StateChangedEventArgs e)
        {
            if (e.State != State.Finished)
            {
                _state = e.State;
                OnStateChanged(_state, e.Error);
            }
        }

        /// <summary>
        /// Order matters here. Handlers are detached first so no later download event changes
        /// state. Progress is reset to 0 so conversion starts at the bottom of its half.
        /// QueueItemCompleted is raised before the conversion is queued.
        /// </summary>
        private void DownloadActionCompleted(object sender, EventArgs e)
        {
            UnsubscribeFromDownloadActionEvents();
            _progress = 0;
            OnProgressChanged(_progress);
            OnQueueItemCompleted(e);
            StartConversion();
        }

        #endregion
        #region Convert

        /// <summary>
        /// Switches to the conversion and announces the new action and its current state. It then
        /// adds the action to the shared Conversions queue; the convert action isn't started here.
        /// </summary>
        private void StartConversion()
        {
            _currentAction = _convertAction;

            OnActionChanged(_currentAction);
            OnStateChanged(_currentAction.State, _currentAction.Error);

            TaskManagers.ActionQueues.Conversions.Add(_currentAction as IQueueItem);
        }

        private void SubscribeToConvertActionEvents()
        {
            _convertAction.Completed += ConvertActionCompleted;
            _convertAction.ProgressChanged += ConvertActionProgressChanged;
            _convertAction.StateChanged += ConvertActionStateChanged;
        }

        /// <summary>
        /// _error is replaced only on Error, so a later non-error state is reported together with
        /// the last error seen.
        /// </summary>
        private void ConvertActionStateChanged(object sender, StateChangedEventArgs e)
        {
            _state = e.State;
            if (_state == State.Error)
            {
                _error = e.Error;
            }
            OnStateChanged(_state, _error);
        }

        private void ConvertActionProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            _progress = e.Progress;
            OnProgressChanged(_progress);
        }


        /// <summary>
        /// _state is set to Finished without a StateChanged event. Listeners learn of completion
        /// from QueueItemCompleted, followed by Completed.
        /// </summary>
        private void ConvertActionCompleted(object sender, EventArgs e)
        {
            _state = State.Finished;
            OnQueueItemCompleted(new EventArgs());
            OnCompleted();
        }
        #endregion
        #endregion
        #region Events

        private void UnsubscribeFromDownloadActionEvents()
        {
            _downloadAction.Completed -= DownloadActionCompleted;
            _downloadAction.ProgressChanged -= DownloadActionProgressChanged;
            _downloadAction.StateChanged -= DownloadActionStateChanged;
        }
        #region Event Invokers

        private void OnProgressChanged(double progress)
        {
            ProgressChanged?.Invoke(this, new ProgressChangedEventArgs(progress));
        }

        private void OnStateChanged(State state, IError error = null)
        {
            StateChanged?.Invoke(this, new StateChangedEventArgs(state, error));
        }

        private void OnCompleted()
        {
            Completed?.Invoke(this, new CompletedEventArgs());
        }

        private void OnActionChanged(IAction action)
        {
            ActionChanged?.Invoke(this, new TaskActionEventArgs(action.ToTaskAction()));
        }

        private void OnQueueItemCompleted(EventArgs e)
        {
            QueueItemCompleted?.Invoke(this, e);
        }

        private void OnQueueItemReadyToStart(object sender, EventArgs e)
        {
            QueueItemReadyToStart?.Invoke(sender, e);
        }

        protected void OnSizeChanged(double size)
        {
            SizeChanged?.Invoke(this, new SizeChangedEventArgs(size));
        }

        #endregion
        #endregion
        #region Interface Requirements

        /// <summary>
        /// Always one, since the two phases run one after the other.
        /// </summary>
        public int WorkingTasksCount => 1;

        #endregion
    }
}
