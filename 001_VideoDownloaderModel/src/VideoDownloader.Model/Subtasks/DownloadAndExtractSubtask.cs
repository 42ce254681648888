/*
 * Runs one video through a download into a temp file, then an offline extraction of its audio
 * track into the output file, using the codec id from the quality's audio info. InitActions
 * creates both actions and keeps them in _actions. _currentAction names the active action and
 * receives forwarded Pause, Resume, Wait, Start, Stop and SpeedLimit calls. Extraction events are
 * attached only once extraction becomes current: either when resuming with a surviving temp file,
 * or after the download completes. Download completion raises QueueItemCompleted, checks that the
 * temp file exists, then starts extraction directly.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using VideoDownloader.Common;
using VideoDownloader.Common.Tools;
using VideoDownloader.Model;
using VideoDownloader.Model.Actions;
using VideoDownloader.Model.CustomEventArgs;
using VideoDownloader.Model.ErrorHandlers;
using VideoDownloader.Model.Errors;
using AlvaLin;
using System.IO;
using System.Threading;
using VideoDownloader.Model.Enums;
using VideoDownloader.Model.TaskManagers;
using VideoDownloader.Model.TaskParameter;

namespace VideoDownloader.Model.Subtasks
{
    public class DownloadAndExtractSubtask : ISubtask
    {
        /// <summary>
        /// Holds both actions of the current run; Restart clears and refills it.
        /// </summary>
        private readonly IList<IAction> _actions;

        private IAction _currentAction;
        private IDownloadAction _downloadAction;
        private OfflineExtractAction _extractAction;

        private double _progress;
        private State _state = State.Initialized;

        /// <summary>
        /// Download target and extraction input. For a persistent task it is the TempFilenames
        /// entry at this video's position in the list.
        /// </summary>
        private string _tempFilePath;

        private readonly string _outputName;
        private readonly SingleVideoInfo _videoInfo;
        private readonly QualityInfo _qualityInfo;
        private double _processed;
        private static readonly NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();
        private TimeSpan _duration;

        private bool _isPersistent;
        private TaskAction _startAction;

        public DownloadAndExtractSubtask(ISubtaskInfo subtaskInfo, AbstractSelectionResult selectionResult, string filename, QualityInfo qualityInfo, int numberOfVideoInList, SingleVideoInfo info)
        {
            Info = subtaskInfo;
            _actions = new List<IAction>();

            CheckIsPersistent(selectionResult.PersistentParameters, numberOfVideoInList);

            _outputName = filename;
            _videoInfo = info;
            _qualityInfo = qualityInfo;
            _duration = TimeSpan.FromSeconds(_videoInfo.m_duration);

            // Needs _tempFilePath and _startAction, which CheckIsPersistent sets above.
            InitActions(_videoInfo, _qualityInfo);

            _progress = 0;
        }

        /// <summary>
        /// Picks the resume phase and temp file. A persistent task reuses the recorded ones; a
        /// fresh task starts at Download with a new random temp path.
        /// </summary>
        private void CheckIsPersistent(PersistentParameters persistentParameters, int videoNumber)
        {
            _isPersistent = persistentParameters.IsPersistent;
            if (_isPersistent)
            {
                _startAction = persistentParameters.StartAction;
                _tempFilePath = persistentParameters.TempFilenames[videoNumber];
            }
            else
            {
                _startAction = TaskAction.Download;
                _tempFilePath = GetTempPath();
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
        /// Does nothing when the current action isn't IPlayable; otherwise the parameters are
        /// passed through unchanged.
        /// </summary>
        public void Start(object parameters)
        {
            (_currentAction as IPlayable)?.Start(parameters);
        }

        /// <summary>
        /// Returns without action before any action exists. Unless the subtask finished, the output
        /// file is deleted on a thread-pool thread. Extract handlers are removed even if never
        /// attached; removing an unattached handler has no effect.
        /// </summary>
        public void Stop()
        {
            if (_currentAction == null)
            {
                return;
            }
            (_currentAction as IPlayable).Stop();

            if (State != State.Finished)
            {
                ThreadPool.QueueUserWorkItem(_ => RemoveOutputFile());
            }
            UnsubscribeFromExtractActionEvents();
        }

        /// <summary>
        /// Only takes effect while the current action exposes IDownloadInfo. The value isn't kept
        /// for later actions.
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

        /// <summary>
        /// Removes the output file, not the temp file at _tempFilePath.
        /// </summary>
        private void RemoveOutputFile()
        {
            Trace.WriteLine("Trying to remove output file");
            FileOperations.RemoveFile(_outputName, 500);
        }

        #region Properties

        public double Progress => _progress;

        public State State => _state;

        public TaskAction CurrentAction => _currentAction.ToTaskAction();

        public TimeSpan EstimatedTime => _currentAction.EstimatedTime;

        /// <summary>
        /// Read from the current action, unlike State, which is kept in _state from the events.
        /// </summary>
        public IError Error => _currentAction.Error;

        /// <summary>
        /// Only the download temp file is listed.
        /// </summary>
        public List<string> TempPathes => new List<string> {_tempFilePath};

        #endregion Properties

        /// <summary>
        /// Rebuilds both actions from scratch and starts again. InitActions reselects extraction
        /// when the start phase is Extract and the temp file survives.
        /// </summary>
        public void Restart()
        {
            Stop();

            _actions.Clear();

            InitActions(_videoInfo, _qualityInfo);

            Start(null);
        }

        /// <summary>
        /// No extraction progress handler is attached, so during extraction this keeps the last
        /// value from the download.
        /// </summary>
        public double TotalProgress => Progress;

        public double Size => _qualityInfo.m_size;

        public ISubtaskInfo Info { get; private set; }

        public double Processed => _processed;

        public double Speed => (_currentAction as IDownloadInfo)?.Speed ?? 0;

        #region init actions

        /// <summary>
        /// Both actions are built on every call, but only the download's events are attached here.
        /// Extraction events are attached only when extraction is chosen as current.
        /// </summary>
        private void InitActions(SingleVideoInfo videoInfo, QualityInfo info)
        {
            InitializeDownloadAction(videoInfo, info, _tempFilePath);
            InitializeExtractAction(_tempFilePath, _outputName, info.m_audio.CodecID);

            _actions.Add(_downloadAction);
            _actions.Add(_extractAction);

            if (CanRestoreExtraction())
            {
                _currentAction = _extractAction;
                SubscribeToExtractActionEvents();
            }
            else
            {
                _currentAction = _downloadAction;
            }
        }

        /// <summary>
        /// True only when resuming at Extract and the temp file still exists; a missing file falls
        /// back to a full download.
        /// </summary>
        private bool CanRestoreExtraction()
        {
            return _startAction == TaskAction.Extract && File.Exists(_tempFilePath);
        }

        /// <summary>
        /// The action reads inputPath and writes outputPath; the audio codec id is passed to it.
        /// </summary>
        private void InitializeExtractAction(string inputPath, string outputPath, CodecID codecID)
        {
            var extractActionErrorHandler = new OfflineExtractErrorHandler();
            _extractAction = new OfflineExtractAction(inputPath, outputPath, codecID, extractActionErrorHandler);
        }

        /// <summary>
        /// Every state, including Finished and Error, is stored and forwarded together with its
        /// error.
        /// </summary>
        private void ExtractActionStateChanged(object sender, StateChangedEventArgs e)
        {
            _state = e.State;
            OnStateChanged(_state, e.Error);
        }

        /// <summary>
        /// Only Completed is raised here; _state changes only through ExtractActionStateChanged.
        /// </summary>
        private void ExtractActionCompleted(object sender, EventArgs e)
        {
            OnCompleted();
        }

        private static string GetTempPath()
        {
            string path = Path.GetTempPath();
            string randomName = Path.GetRandomFileName();
            return Path.Combine(path, ModelResources.DownloaderTempFolderName, randomName);
        }

        private void InitializeDownloadAction(SingleVideoInfo videoInfo, QualityInfo info, string path)
        {
            var downloaderErrorHandler = new DownloaderErrorHandler();

            var creator = new QualityInfoActionCreator(videoInfo, downloaderErrorHandler, _isPersistent, null,
                path, new MediaPathCreator(ModelResources.DownloaderTempFolderName), ApplicationSettings.Instance.SegmentsCount, new SimpleFileOperations());

            // The creator is applied to the quality info as a visitor, which decides the download
            // action. DownloadAction is read only after Visit returns.
            info.Visit(creator);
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
        /// The download's Finished is held back because the subtask still has to extract;
        /// DownloadActionCompleted drives the next step.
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
        /// QueueItemCompleted is raised first. Download handlers are then swapped for extraction
        /// handlers before extraction starts, so no download event can overwrite state while
        /// extraction runs.
        /// </summary>
        private void DownloadActionCompleted(object sender, EventArgs e)
        {
            Logger.Info("Download action completed");

            OnDownloadComplete(e);

            UnsubscribeFromDownloadActionEvents();
            SubscribeToExtractActionEvents();

            StartExtractAction();
        }

        private void SubscribeToExtractActionEvents()
        {
            _extractAction.Completed += ExtractActionCompleted;
            _extractAction.StateChanged += ExtractActionStateChanged;
        }

        private void UnsubscribeFromDownloadActionEvents()
        {
            _downloadAction.Completed -= DownloadActionCompleted;
            _downloadAction.ProgressChanged -= DownloadActionProgressChanged;
            _downloadAction.StateChanged -= DownloadActionStateChanged;
        }

        private void UnsubscribeFromExtractActionEvents()
        {
            _extractAction.Completed -= ExtractActionCompleted;
            _extractAction.StateChanged -= ExtractActionStateChanged;
        }

        /// <summary>
        /// If the downloaded file is missing, the state becomes Error with an
        /// OfflineExtractActionError carrying the FFmpegNotFound code, and _currentAction stays on
        /// the download. Otherwise extraction becomes current, ActionChanged is raised, and
        /// extraction is started directly.
        /// </summary>
        private void StartExtractAction()
        {
            if (!CheckDownloadedFile())
            {
                _state = State.Error;
                var error = new OfflineExtractActionError { Error = (uint)ErrorStates.FFmpegNotFound };
                OnStateChanged(_state, error);
                return;
            }

            _currentAction = _extractAction;
            OnActionChanged(_currentAction);
            _extractAction.Start(null);
        }

        private bool CheckDownloadedFile()
        {
            return File.Exists(_tempFilePath);
        }

        #endregion

        #region Events

        public event ProgressChangedEventHandler ProgressChanged;

        private void OnProgressChanged(double progress)
        {
            var handler = ProgressChanged;
            if (handler != null) handler(this, new ProgressChangedEventArgs(progress));
        }

        public event StateChangedEventHandler StateChanged;

        private void OnStateChanged(State state, IError error = null)
        {
            var handler = StateChanged;
            if (handler != null) handler(this, new StateChangedEventArgs(state, error));
        }

        public event CompletedEventHandler Completed;

        private void OnCompleted()
        {
            var handler = Completed;
            if (handler != null) handler(this, new CompletedEventArgs());
        }

        public event ActionChangedEventHandler ActionChanged;

        private void OnActionChanged(IAction action)
        {
            var handler = ActionChanged;
            if (handler != null) handler(this, new TaskActionEventArgs(action.ToTaskAction()));
        }

        public event QueueItemCompletedEventHandler QueueItemCompleted;

        /// <summary>
        /// Raises QueueItemCompleted when the download phase ends.
        /// </summary>
        private void OnDownloadComplete(EventArgs e)
        {
            var handler = QueueItemCompleted;
            if (handler != null) handler(this, e);
        }

        public event QueueItemReadyToStartEventHandler QueueItemReadyToStart;

        private void OnQueueItemReadyToStart(EventArgs e)
        {
            var handler = QueueItemReadyToStart;
            handler?.Invoke(this, e);
        }

        public event SizeChangedEventHandler SizeChanged;

        protected void OnSizeChanged(double size)
        {
            var handler = SizeChanged;
            if (handler != null) handler(this, new SizeChangedEventArgs(size));
        }

        #endregion

        #region Interface Requirements

        /// <summary>
        /// Always one, since download and extraction run one after the other.
        /// </summary>
        public int WorkingTasksCount => 1;

        #endregion
    }
}
