/*
 * Runs the restore step for one video download. At construction it reuses a persisted downloader
 * for the quality's URL or registers a new one. Once started, it runs detection on a thread-pool
 * thread and reports the downloader through Completed. Start, Restart and Continue queue
 * DetectQualityInfo, while Stop and Wait only change State. DetectQualityInfo checks State after
 * detection to decide whether to report success. Every run ends by raising QueueItemCompleted,
 * whether or not Completed was raised.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using VideoDownloader.Model;
using VideoDownloader.Model.Actions;
using VideoDownloader.Model.CustomEventArgs;
using VideoDownloader.Model.Errors;
using AlvaLin;
using MyDownloader.Core;
using NLog;
using VideoDownloader.Model.Enums;
using VideoDownloader.Model.Subtasks;

namespace VideoDownloader.Model.Actions
{
    public class RestoreAction : IAction, IStatefulProcess, IPlayable, IProgressable, IQueueItem, IWaitable, IMultipleActions, IQueueItemCompleted
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        private IPersistentDownloaders _persistentDownloaders;

        private ResourceLocation _location;

        private IDownloadManager _downloadManager;

        private readonly QualityInfo _qualityInfo;

        private readonly SingleVideoInfo _videoInfo;

        private readonly string _outputFileName;

        private readonly AbstractInfo _abstractInfo;

        private State _state;

        private IDownloader _downloader;

        private RestoreError _restoreError;

        private IDetector _detector;

        private bool _isRestored;

        /// <summary>
        /// The video and quality fields must be set before SetDownloader, because a new download
        /// may be registered inside the constructor. PersistentDownloaders, DownloadManager and
        /// ResourceLocation resolve to their defaults at that point, so setting them afterwards
        /// does not affect the constructor's lookup or registration.
        /// </summary>
        public RestoreAction(ActionParameters.RestoreActionParameters parameters)
        {
            _qualityInfo = parameters.QualityInfo;
            _videoInfo = parameters.VideoInfo;
            _outputFileName = parameters.ResultFilename;
            _abstractInfo = parameters.AbstractInfo;
            SetDownloader();
            _detector = new Detector();
            _state = State.Initialized;
        }

        /// <summary>
        /// Works like the other constructor but takes the detector from the caller instead of
        /// creating a Detector.
        /// </summary>
        public RestoreAction(ActionParameters.RestoreActionParameters parameters, IDetector detector)
        {
            _qualityInfo = parameters.QualityInfo;
            _videoInfo = parameters.VideoInfo;
            _outputFileName = parameters.ResultFilename;
            _abstractInfo = parameters.AbstractInfo;
            SetDownloader();
            _detector = detector;
            _state = State.Initialized;
        }

        /// <summary>
        /// Falls back to the shared singleton while no value is assigned, and assigning null
        /// restores the fallback.
        /// </summary>
        public IPersistentDownloaders PersistentDownloaders
        {
            get
            {
                return _persistentDownloaders ?? VideoDownloader.Model.Actions.PersistentDownloaders.Instance;
            }
            set
            {
                _persistentDownloaders = value;
            }
        }

        /// <summary>
        /// While no location is assigned, each read builds a new ResourceLocation from the video
        /// and quality info.
        /// </summary>
        public ResourceLocation ResourceLocation
        {
            get
            {
                return _location ?? ResourceLocation.FromQualityInfo(_videoInfo, _qualityInfo);
            }
            set
            {
                _location = value;
            }
        }

        public IDownloadManager DownloadManager
        {
            get
            {
                return _downloadManager ?? MyDownloader.Core.DownloadManager.Instance;
            }
            set
            {
                _downloadManager = value;
            }
        }

        #region IAction

        /// <summary>
        /// State becomes Working on the caller's thread before detection is queued, so StateChanged
        /// fires synchronously here.
        /// </summary>
        public void Start(object parameters)
        {
            State = State.Working;
            ThreadPool.QueueUserWorkItem(_ => DetectQualityInfo());
        }

        /// <summary>
        /// Only changes State. A detection already queued keeps running, but it then skips Finished
        /// and Completed.
        /// </summary>
        public void Stop()
        {
            State = State.Stopped;
        }

        public void Restart()
        {
            Start(null);
        }

        public State State
        {
            get
            {
                return _state;
            }
            // Assigning the current value is ignored, so listeners see each transition once. The
            // event carries the current Error, which is null until a failed registration sets it.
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

        public IError Error
        {
            get
            {
                return _restoreError;
            }
        }

        /// <summary>
        /// Restore reports no progress: Progress stays 0, EstimatedTime is TimeSpan.MaxValue, and
        /// TempPathes returns a new empty list on every read.
        /// </summary>
        public double Progress
        {
            get
            {
                return 0;
            }
        }

        public TimeSpan EstimatedTime
        {
            get
            {
                return TimeSpan.MaxValue;
            }
        }

        public List<string> TempPathes
        {
            get
            {
                return new List<string>();
            }
        }

        public event ProgressChangedEventHandler ProgressChanged;

        public event StateChangedEventHandler StateChanged;

        private void OnStateChanged(State state, IError error = null)
        {
            if (StateChanged != null)
            {
                StateChanged(this, new StateChangedEventArgs(state, error));
            }
        }

        public event CompletedEventHandler Completed;

        private void OnCompleted(object result)
        {
            if (Completed != null)
            {
                Completed(this, new CompletedEventArgs(result));
            }
        }
        #endregion

        /// <summary>
        /// A downloader found for the quality URL is reused and flagged as restored. Otherwise a
        /// new download is added right away.
        /// </summary>
        private void SetDownloader()
        {
            IDownloader restoredDownloader = PersistentDownloaders.GetDownloader(_qualityInfo.m_url);
            if (restoredDownloader != null)
            {
                _downloader = restoredDownloader;
                _isRestored = true;
            }
            else
            {
                AddVideoToDownloadManager();
            }
        }

        /// <summary>
        /// Blocks its pool thread, polling the detector every 100 ms until isCompleted is true. The
        /// events raised below therefore run on this pool thread.
        /// </summary>
        private void DetectQualityInfo()
        {
            _detector.Open(_videoInfo, DetectMode.Restore);
            while (!_detector.isCompleted)
            {
                Thread.Sleep(100);
            }
            HandlePersistentDownloadDetectResult();
            // If Stop was called or a registration failed during handling, State is Stopped or
            // Error, and neither Finished nor Completed is raised.
            if (State != State.Error && State != State.Stopped)
            {
                State = State.Finished;
                ResultParameters result = new ResultParameters()
                {
                    Info = _qualityInfo,
                    RestoredDownloader = _downloader,
                    AbstractInfo = _abstractInfo
                };
                OnCompleted(result);
            }
            // Raised on every path, so the queue moves on even when the restore failed or was
            // stopped.
            OnQueueItemCompleted(EventArgs.Empty);
        }

        /// <summary>
        /// If detection failed or no downloader exists, a restored or missing downloader gets a
        /// fresh registration. A newly added downloader is left as is in that case. If detection
        /// succeeded and the downloader was restored, it is added to the shared
        /// DownloadManager.Instance, not to the DownloadManager property. For example, with Error 0
        /// and _isRestored true, it is added without re-registration.
        /// </summary>
        private void HandlePersistentDownloadDetectResult()
        {
            if (_detector == null || _detector.Error != 0 || _downloader == null)
            {
                if (_isRestored || _downloader == null)
                    ReinitializePersistentDownload();
                return;
            }

            if (_isRestored)
                MyDownloader.Core.DownloadManager.Instance.Add(_downloader, false);
        }

        private void ReinitializePersistentDownload()
        {
            AddVideoToDownloadManager();
        }

        /// <summary>
        /// Any exception from Add is logged with the URL, recorded as
        /// RestoreError.DownloaderAlreadyExists, and moves State to Error.
        /// </summary>
        private void AddVideoToDownloadManager()
        {
            try
            {
                _downloader = DownloadManager.Add(ResourceLocation, _outputFileName, false, Common.ApplicationSettings.Instance.SegmentsCount);
            }
            catch(Exception exc)
            {
                Logger.Error("RestoreAction failed to add video to DownloadManager with error: \"{0}\"; Url: {1}",exc.Message, ((AbstractInfo)_videoInfo).m_url);
                _restoreError = RestoreError.DownloaderAlreadyExists;
                State = State.Error;
            }

        }

        #region IStatefulProcess

        /// <summary>
        /// From Initialized nothing changes, so an action that has not started stays eligible for
        /// Continue to queue detection.
        /// </summary>
        public void Wait()
        {
            if (State != State.Initialized)
                State = State.Waiting;
        }

        /// <summary>
        /// Returns how many tasks it set running: 0 for a negative count or for a state other than
        /// Initialized or Waiting, and 1 otherwise. For example, Continue(0) on an Initialized
        /// action still queues detection and returns 1. From Waiting it only sets State back to
        /// Working without queuing again.
        /// </summary>
        public int Continue(int count)
        {
            if (count < 0)
            {
                return 0;
            }
            if (State != State.Initialized && State != State.Waiting)
            {
                return 0;
            }
            var initialized = State == State.Initialized;
            State = State.Working;
            if (initialized)
            {
                ThreadPool.QueueUserWorkItem(_ => DetectQualityInfo());
            }
            return 1;
        }
        #endregion

        #region IMultipleActions

        public TaskAction CurrentAction
        {
            get
            {
                return TaskAction.Restore;
            }
        }

        public event ActionChangedEventHandler ActionChanged;
        #endregion

        #region IQueueItem
        
        public event QueueItemCompletedEventHandler QueueItemCompleted;
        public void OnQueueItemCompleted(EventArgs e)
        {
            QueueItemCompletedEventHandler handler = QueueItemCompleted;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        public event Subtasks.QueueItemReadyToStartEventHandler QueueItemReadyToStart;
        public void OnQueueItemReadyToStart(EventArgs e)
        {
            Subtasks.QueueItemReadyToStartEventHandler handler = QueueItemReadyToStart;
            if(handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Always 1, matching the single task that Continue reports starting.
        /// </summary>
        public int WorkingTasksCount
        {
            get
            {
                return 1;
            }
        }
        #endregion
    }

    /// <summary>
    /// The payload of Completed: the quality info, the downloader (restored or newly added) and the
    /// abstract info from the parameters.
    /// </summary>
    public class ResultParameters
    {
        public QualityInfo Info { get; set; }
        public IDownloader RestoredDownloader { get; set; }
        public AbstractInfo AbstractInfo { get; set; }
    }
}
