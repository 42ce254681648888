/*
 * Runs a playlist as a queue of per-video subtasks and rolls their state, size, progress and speed
 * up into one task. The constructor builds one subtask per video entry, each paired with its saved
 * persistent parameters, adds them to the queue, and subscribes to each subtask's state,
 * completion and action events. Those events recompute the total size and the aggregate state.
 * Reaching Finished triggers the optional export and the completion events. Progress is polled by
 * a half-second timer: Start and Continue start it, and Wait and StopExecute stop it.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Threading;
using System.Timers;
using VideoDownloader.Model.Conversion;
using VideoDownloader.Model.CustomEventArgs;
using VideoDownloader.Model.Enums;
using VideoDownloader.Model.Subtasks;
using VideoDownloader.Model.TaskManagers;
using VideoDownloader.Model.TaskParameter;
using VideoDownloader.Model;
using VideoDownloader.Model.Actions;
using VideoDownloader.Model.Errors;

namespace VideoDownloader.Model.Tasks
{
    public class PlaylistTask : ATask
    {
        /// <summary>
        /// Order matters here. Subtasks must exist before the collection handler is attached and
        /// invoked once with Reset, so that size and state reflect the initial set. The timer is
        /// created here but does not run until Start or Continue.
        /// </summary>
        public PlaylistTask(IHierarchicalQueueN parentQueue, ISubtaskInfo info, PlaylistSelectionResult selectionResult)
        {
            _info = info;
            _selectionResult = selectionResult;
            VideoQualityInfoMap = selectionResult.VideoQualityInfoMap;
            _subtasks = new QueueN<ISubtask>(new QueueSettings(TaskAction.Download, State.QueueWaitingStates, State.QueueWorkingStates, QueueSettings.RemoveActions), 4, parentQueue);

            // The selection's video info is cast to the list type; any other type throws
            // InvalidCastException at this point.
            InitializeSubtasks(((AlvaLin.ListVideoInfo)_selectionResult.AbstractVideoInfo).m_videoInfo, selectionResult.SubtasksPersistentParameters);

            _subtasks.Tasks.CollectionChanged += SubtaskCollectionChanged;
            // CollectionChanged only fires for later changes, not for the subtasks already added
            // above, so the handler is run once by hand.
            SubtaskCollectionChanged(_subtasks.Tasks, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            UpdateSize();
            InitializeSpeedAndProgressUpdateTimer();

            // Set directly rather than through SetState, so no StateChanged event is raised for
            // Initialized; the following UpdateTotalState raises one only if the aggregate state
            // differs.
            _state = State.Initialized;
            UpdateTotalState();
        }

        private void SubtaskCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            UpdateSize();
            UpdateTotalState();
        }

        private void InitializeSubtasks(IEnumerable<AlvaLin.SingleVideoInfo> listVideoInfo, IEnumerable<PersistentParameters> subtasksPersistentParameters)
        {
            // Without saved parameters every video gets the shared NotPersistent instance. Zip
            // stops at the shorter sequence, so three videos with two saved entries create only
            // two subtasks.
            subtasksPersistentParameters = subtasksPersistentParameters ?? listVideoInfo.Select(_ => PersistentParameters.NotPersistent).ToList();
            foreach (var pair in listVideoInfo.Zip(subtasksPersistentParameters, (info, parameters) => new { Info = info, Parameters = parameters }))
            {
                // The output file is the sanitized video title plus the output type's extension,
                // inside the selection's output folder; two videos with the same title map to the
                // same path.
                var outputName = Common.Tools.FilenameTools.RemoveInvalidCharsFromFileName(pair.Info.m_title);
                outputName += _selectionResult.OutputType.GetFileExtension();
                var subtaskOutput = Path.Combine(_selectionResult.OutputPath, outputName);
                // Saved info takes precedence over the playlist's own info, and a video with no
                // links passes null as its link. A null result from the factory skips that video
                // without subscribing to it.
                var subtask = SubtaskFactory.CreatePlaylistSubtask(pair.Parameters.Info ?? Info, _selectionResult, subtaskOutput, pair.Info,
                                                                            _selectionResult.SelectedQuality, pair.Info.VideoLink.Count > 0 ? pair.Info.VideoLink[0] : null, pair.Parameters);
                if (subtask != null)
                {
                    SubscribeSubtaskEvents(subtask);
                    _subtasks.Add(subtask);
                }
            }
        }

        private void SubscribeSubtaskEvents(ISubtask subtask)
        {
            subtask.StateChanged += SubtaskStateChanged;
            subtask.Completed += SubtaskCompleted;
            subtask.ActionChanged += SubtaskActionChanged;
        }

        private void SubtaskActionChanged(object sender, TaskActionEventArgs e)
        {
            UpdateSize();
        }

        /// <summary>
        /// A subtask with a nonzero Size contributes Size / 1024. One with Size 0 contributes a
        /// default estimate built from its duration, the chosen quality and the conversion type.
        /// For example, sizes of 2048 and 4096 give 2 + 4 = 6.
        /// </summary>
        private void UpdateSize()
        {
            double size = 0;
            _subtasks.ForEach(subtask =>
            {
                if (subtask.Size != 0)
                {
                    size += subtask.Size / 1024; //b -> kb
                }
                else
                {
                    size += new OutputSizeEstimator(null).DefaultVideoSize(new[] { subtask.Info.Duration.TotalSeconds },
                                                                       _selectionResult.SelectedQuality,
                                                                       _selectionResult.OutputType.ToConversionType());
                }
            });
            // Interlocked.Exchange writes the 64-bit double atomically, so a concurrent reader of
            // Size never sees a half-written value.
            Interlocked.Exchange(ref _size, size);
            OnSizeChanged(_size);
        }

        private void UnsubscribeFromSubtaskEvents(ISubtask subtask)
        {
            subtask.StateChanged -= SubtaskStateChanged;
            subtask.Completed -= SubtaskCompleted;
            subtask.ActionChanged -= SubtaskActionChanged;
        }

        /// <summary>
        /// A completed subtask stops sending events to this task. It stays in the queue and still
        /// counts toward size, progress and state.
        /// </summary>
        private void SubtaskCompleted(object sender, CompletedEventArgs e)
        {
            UnsubscribeFromSubtaskEvents(sender as ISubtask);
        }

        private void SubtaskStateChanged(object sender, StateChangedEventArgs e)
        {
            UpdateTotalState(e.Error);
        }

        /// <summary>
        /// The aggregate state comes from subtasks in Download or Convert. When no subtask is
        /// detecting, none of those is working in the queue, and they report Initialized, the
        /// aggregate becomes Waiting instead. An unchanged state returns early, so the Finished
        /// side effects run once per transition into Finished.
        /// </summary>
        private void UpdateTotalState(IError error = null)
        {
            var foregroundSubtasks = _subtasks.Where(s => s.CurrentAction == TaskAction.Download ||
                                                          s.CurrentAction == TaskAction.Convert);
            State foregroundState = GetForegroundState(foregroundSubtasks);
            if (!_subtasks.Any(subtask => subtask.CurrentAction == TaskAction.Detect))
            {
                if (!foregroundSubtasks.Any(subtask => subtask.State.IsWorkingInQueue()) && foregroundState == State.Initialized)
                {
                    foregroundState = State.Waiting;
                }
            }
            if (foregroundState == State)
            {
                return;
            }
            SetState(foregroundState, error);
            if (State == State.Finished)
            {
                ExportToiTunesIfNeeded();
                OnQueueItemCompleted();
                OnCompleted();
            }
            if (State == State.Error)
            {
                // Error forces progress to 100 without raising ProgressChanged; a later timer tick
                // replaces it with the subtask average if the timer is still running.
                _progress = 100;
            }
        }

        private void ExportToiTunesIfNeeded()
        {
            if (!_selectionResult.NeedToExportToiTunes)
            {
                return;
            }
            // Passes the output name of every subtask in the queue, including those that ended in
            // Error.
            new iTunesExporter().ConvertFinished(_subtasks.Tasks.Select(subtask => subtask.Info.OutputName));
        }

        private void InitializeSpeedAndProgressUpdateTimer()
        {
            // Ticks every 500 ms. Without a synchronizing object, Elapsed runs on a thread-pool
            // thread, so ProgressChanged is raised off the caller's thread.
            _speedAndProgressUpdateTimer = new System.Timers.Timer(500);
            _speedAndProgressUpdateTimer.Elapsed += SpeedAndProgressUpdateTimerElapsed;
        }

        private void SpeedAndProgressUpdateTimerElapsed(object sender, ElapsedEventArgs e)
        {
            _progress = GetTotalProgress();
            OnProgressChanged(_progress);
        }

        /// <summary>
        /// This is a plain mean of subtask TotalProgress, with each subtask weighted equally
        /// regardless of its size; for example, 100 and 50 give 75. An empty queue gives 0.
        /// </summary>
        private double GetTotalProgress()
        {
            double totalProgress = 0;
            if (_subtasks.Count() > 0)
            {
                totalProgress = _subtasks.Average(task => task.TotalProgress);
            }
            return totalProgress;
        }

        public override double Progress
        {
            get
            {
                return _progress;
            }
        }

        public override double TotalProgress
        {
            get
            {
                return Progress;
            }
        }

        /// <summary>
        /// CheckOutputFolder throws DirectoryNotFoundException before the timer or the queue starts
        /// if the folder cannot be created.
        /// </summary>
        public override void Start(object parameters)
        {
            CheckOutputFolder();
            _speedAndProgressUpdateTimer.Start();
            _subtasks.Continue(0);
        }        

        /// <summary>
        /// Handlers are detached before each Stop, so state changes caused by stopping never reach
        /// UpdateTotalState and this task's State stays as it was.
        /// </summary>
        protected override void StopExecute()
        {
            _speedAndProgressUpdateTimer.Stop();            
            _subtasks.ForEach(subtask => 
            { 
                UnsubscribeFromSubtaskEvents(subtask);
                subtask.Stop();
            });
        }

        /// <summary>
        /// Returns MaxValue unless the task is working and at least one subtask has moved past
        /// detection. Otherwise the larger of the download and convert estimates is used.
        /// EstimateTime turns "no speed" into zero, so equal estimates, including both zero, give
        /// MaxValue. For example, download 30 s against convert 0 gives 30 s.
        /// </summary>
        public override TimeSpan EstimatedTime
        {
            get
            {
                if (State != State.Working)
                {
                    return TimeSpan.MaxValue;
                }
                if (_subtasks.All(subtask => subtask.CurrentAction == TaskAction.Detect))
                {
                    return TimeSpan.MaxValue;
                }

                // The remaining download amount is Size minus Processed, divided by 1024; for
                // converting subtasks, Processed itself is taken as the amount.
                var downloadingTime = EstimateTime(TaskAction.Download, subtask => (subtask.Size - subtask.Processed) / 1024);
                var convertingTime = EstimateTime(TaskAction.Convert, subtask => subtask.Processed);
                if (downloadingTime > convertingTime)
                {
                    return downloadingTime;
                }
                else if (downloadingTime < convertingTime)
                {
                    return convertingTime;
                }
                else
                {
                    return TimeSpan.MaxValue;
                }
            }
        }

        private TimeSpan InvertMaxToZero(TimeSpan time)
        {
            return time == TimeSpan.MaxValue
                       ? TimeSpan.Zero
                       : time;
        }

        /// <summary>
        /// Sums the amount and the speed over subtasks in the given action, then divides the first
        /// by the second. A total speed within 0.01 of zero, including when no subtask matches,
        /// yields MaxValue, which is returned as Zero. For example, 600 at a total speed of 20
        /// gives 30 seconds.
        /// </summary>
        private TimeSpan EstimateTime(TaskAction action, Func<ISubtask, double> getProcessedSize)
        {
            TimeSpan time = TimeSpan.MaxValue;
            var subtasks = _subtasks.Where(subtask => subtask.CurrentAction == action);
            double processed = subtasks.Sum(getProcessedSize);
            double speed = subtasks.Sum(subtask => subtask.Speed);
            if (Math.Abs(speed - 0) > 0.01)
            {
                time = TimeSpan.FromSeconds(processed / speed);
            }

            return InvertMaxToZero(time);
        }
        
        public override State State
        {
            get
            {
                return _state;
            }
        }

        /// <summary>
        /// StateChanged is raised here, and the error is replaced each time, so a non-error
        /// transition clears the previous error.
        /// </summary>
        private void SetState(State state, IError error = null)
        {
            _state = state;
            _error = error;
            OnStateChanged(_state, _error);
        }

        public override double Processed
        {
            get
            {
                return _subtasks.Sum(subtask => subtask.Processed);
            }
        }

        public override double Speed
        {
            get
            {
                return _subtasks.Sum(subtask => subtask.Speed);
            }
        }

        public override int SpeedLimit
        {
            set
            {
                _subtasks.ForEach(subtask => subtask.SpeedLimit = value);
            }
        }

        public override void Wait()
        {
            _speedAndProgressUpdateTimer.Stop();
            _subtasks.Wait();
        }

        /// <summary>
        /// Negative counts return 0 without starting the timer; otherwise the queue's result is
        /// returned as is.
        /// </summary>
        public override int Continue(int count)
        {
            if (count < 0)
            {
                return 0;
            }
            _speedAndProgressUpdateTimer.Start();
            return _subtasks.Continue(count);
        }

        public override int WorkingTasksCount
        {
            get
            {
                return _subtasks.WorkingTasksCount;
            }
        }

        public override IError Error
        {
            get
            {
                return _error;
            }
        }

        public override ISubtaskInfo Info
        {
            get
            {
                return _info;
            }
        }

        public override double Size
        {
            get
            {
                return _size;
            }
        }

        /// <summary>
        /// A specific action is reported only when every subtask shares it, checked in the order
        /// ConvertWithJoin, Convert, Extract, Download. A mix, or any Detect subtask, falls back to
        /// Download. An empty queue passes the first All check and gives ConvertWithJoin.
        /// </summary>
        public override TaskAction CurrentAction
        {
            get
            {
                if (_subtasks.All(subtask => subtask.CurrentAction == TaskAction.ConvertWithJoin))
                {
                    return TaskAction.ConvertWithJoin;
                }
                if (_subtasks.All(subtask => subtask.CurrentAction == TaskAction.Convert))
                {
                    return TaskAction.Convert;
                }
                if (_subtasks.All(subtask => subtask.CurrentAction == TaskAction.Extract))
                {
                    return TaskAction.Extract;
                }
                if (_subtasks.All(subtask => subtask.CurrentAction == TaskAction.Download))
                {
                    return TaskAction.Download;
                }
                return TaskAction.Download;
            }
        }

        public override TaskType TaskType
        {
            get
            {
                return TaskType.Playlist;
            }
        }

        public void ForEach(Action<ISubtask> action)
        {
            _subtasks.ForEach(action);
        }

        public override void ForEachItemsInfo(Action<ISubtaskInfo, double> action)
        {
            _subtasks.ForEach(subtask => action.Invoke(subtask.Info, subtask.Size));
        }

        /// <summary>
        /// Treats the playlist's output name as a directory. The assignment replaces attributes
        /// such as ReadOnly or Archive with Hidden, and a missing directory throws.
        /// </summary>
        public override void MakeFilesHidden()
        {
            DirectoryInfo dir = new DirectoryInfo(Info.OutputName);
            dir.Attributes = FileAttributes.Hidden;
        }

        public override void Pause()
        {
            _subtasks.ForEach(subtask => subtask.Pause());
        }

        public override void Resume()
        {
            _subtasks.ForEach(subtask => subtask.Resume());
        }

        public override List<string> TempPathes
        {
            get
            {
                return GetTempPaths();
            }
        }

        /// <summary>
        /// Builds a new list on every read, so changing the returned list does not affect the
        /// subtasks.
        /// </summary>
        private List<string> GetTempPaths()
        {
            var tempPaths = new List<string>();
            _subtasks.ForEach(subtask =>
                                  {
                                      tempPaths.AddRange(subtask.TempPathes);
                                  });
            return tempPaths;
        }

        public int GetCompletedTasksCount()
        {
            return _subtasks.Count(task => task.State == State.Finished);
        }

        public int GetFailedTasksCount()
        {
            return _subtasks.Count(task => task.State == State.Error);
        }

        /// <summary>
        /// Stops the subtask before taking it out of the queue, then raises progress at once
        /// instead of waiting for the next timer tick.
        /// </summary>
        public override void Remove(ISubtask subtask)
        {
            subtask.Stop();
            _subtasks.Remove(subtask);
            OnProgressChanged(GetTotalProgress());
        }

        /// <summary>
        /// Only subtasks in Error are restarted; all others keep their current state.
        /// </summary>
        public override void Restart()
        {
            var failedSubtask = _subtasks.Where(subtask => subtask.State == State.Error);
            foreach (var subtask in failedSubtask)
            {
                subtask.Restart();
            }
        }

        public int MaxDownloads
        {
            get
            {
                return _subtasks.MaxWorkingTasks;
            }
            set
            {
                _subtasks.MaxWorkingTasks = value;
            }
        }

        /// <summary>
        /// An empty or null path skips the check. Any failure to create the folder surfaces as a
        /// DirectoryNotFoundException, without the original exception.
        /// </summary>
        private void CheckOutputFolder()
        {
            if (string.IsNullOrEmpty(_selectionResult.OutputPath))
            {
                return;
            }
            if (!Directory.Exists(_selectionResult.OutputPath))
            {
                try
                {
                    Directory.CreateDirectory(_selectionResult.OutputPath);
                }
                catch (Exception)
                {
                    throw new DirectoryNotFoundException();
                }
            }
        }

        private readonly QueueN<ISubtask> _subtasks;
        private State _state;
        private IError _error;
        private System.Timers.Timer _speedAndProgressUpdateTimer;
        private readonly ISubtaskInfo _info;
        private readonly PlaylistSelectionResult _selectionResult;

        private double _progress;
        private double _size;
    }
}
