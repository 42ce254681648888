/*
 * Runs a batch of episode downloads as one task: the constructor turns each video and quality pair
 * of the selection into a subtask and subscribes to its action, state and completion events. Start
 * creates the output folder, starts every subtask and then a 500 ms timer whose ticks sum subtask
 * progress, speed and processed amount into this task's fields. Subtask events feed back into the
 * combined state and current action. When every subtask reports Finished, the timer stops, files
 * are optionally handed to the iTunes exporter and completion is raised.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using VideoDownloader.Common.Tools;
using VideoDownloader.Model;
using VideoDownloader.Model.Actions;
using VideoDownloader.Model.CustomEventArgs;
using VideoDownloader.Model.Errors;
using AlvaLin;
using NLog;
using VideoDownloader.Model.Conversion;
using VideoDownloader.Model.Enums;
using VideoDownloader.Model.Extensions;
using VideoDownloader.Model.Subtasks;
using VideoDownloader.Model.TaskParameter;
using VideoDownloader.Model.Utils;

namespace VideoDownloader.Model.Tasks
{
    public class EpisodesTask : ATask
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        private readonly List<ISubtask> _subtasks;
        private State _state;
        private double _progress;
        private List<string> _tempPathes;
        private double _processed;
        private double _size;
        private readonly ISubtaskInfo _info;
        private IError _error;
        private double _speed;
        private readonly AbstractSelectionResult _selectionResult;
        private System.Timers.Timer _taskUpdateTimer;
        private TaskAction _currentAction;

        public EpisodesTask(ISubtaskInfo info, AbstractSelectionResult selectionResult, bool addBranding)
        {
            // The order matters: _info and _selectionResult must be set before InitializeSubtasks
            // reads Info and _selectionResult, and SetTempPathes can only run after the subtasks
            // exist.
            VideoQualityInfoMap = selectionResult.VideoQualityInfoMap;
            _subtasks = new List<ISubtask>();
            _state = State.Created;
            _info = info;
            _selectionResult = selectionResult;
            InitializeSubtasks(VideoQualityInfoMap, addBranding);
            InitializeTaskUpdateTimer();
            SetTempPathes();
            _progress = 0;
            _state = State.Initialized;
        }

        /// <summary>
        /// Collects the temporary paths of every subtask created in the constructor; subtasks
        /// removed later through Remove keep their paths in this list.
        /// </summary>
        private void SetTempPathes()
        {
            _tempPathes = new List<string>();
            foreach (var subtask in _subtasks)
                _tempPathes.AddRange(subtask.TempPathes);
        }

        private void InitializeTaskUpdateTimer()
        {
            // The timer is only created here, not started; Start and Resume start it, while Pause,
            // Wait, StopExecute and completion stop it.
            _taskUpdateTimer = new System.Timers.Timer(500);
            _taskUpdateTimer.Elapsed += TaskUpdateTimerElapsed;
        }

        private void TaskUpdateTimerElapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            UpdateTaskProgress();
            UpdateDownloadingSpeed();
            UpdateDownloadedSize();
        }

        private void UpdateDownloadedSize()
        {
            // Every subtask must implement IDownloadInfo, since Cast fails on any element that
            // does not.
            _processed = _subtasks.Cast<IDownloadInfo>().Sum(subtask => subtask.Processed);
        }

        private void UpdateDownloadingSpeed()
        {
            // Speed counts only subtasks that are downloading, are not finished and are in the
            // Working state; with none of these it is 0.
            var activeDownloadingTasks = GetAllActiveSubtaskByAction(_subtasks, TaskAction.Download).Where(task => task.State == State.Working).ToList();
            _speed = activeDownloadingTasks.Any() ? activeDownloadingTasks.Sum(subtask => subtask.Speed) : 0;
        }

        private void UpdateTaskProgress()
        {
            // Processed appears to be counted in units 1024 times smaller than Size, so Size is
            // scaled before dividing. For example, Size 200 and a processed sum of 51200 give
            // 51200 / 204800 * 100 = 25 percent.
            _progress = _subtasks.Cast<IDownloadInfo>().Sum(subtask => subtask.Processed) / (Size * 1024) * 100;
            OnProgressChanged(_progress);
        }

        private static IEnumerable<ISubtask> GetAllActiveSubtaskByAction(IEnumerable<ISubtask> sourceTasks, TaskAction action)
        {
            var activeTasks = new List<ISubtask>();
            // A null or empty source returns an empty list; otherwise the result is a lazy filter
            // that is evaluated when enumerated.
            if (sourceTasks == null || !sourceTasks.Any())
                return activeTasks;

            return sourceTasks.Where(subtask => subtask.CurrentAction == action && subtask.State != State.Finished);
        }

        private void InitializeSubtasks(IDictionary<SingleVideoInfo, QualityInfo> videoQualityInfos, bool addBranding)
        {
            foreach (KeyValuePair<SingleVideoInfo, QualityInfo> videoQualityInfo in videoQualityInfos)
            {
                // The output name is the title with invalid characters removed plus the extension
                // of the chosen output type; SubtaskCompleted builds the same paths again for the
                // iTunes export.
                var subtaskResultFilename = FilenameTools.RemoveInvalidCharsFromFileName(videoQualityInfo.Key.m_title);
                subtaskResultFilename += _selectionResult.OutputType.GetFileExtension();
                SingleVideoInfo videoInfo = videoQualityInfo.Key;
                // The index is the key's position in the dictionary's enumeration order, counting
                // entries whose subtask turns out null.
                int index = videoQualityInfos.Keys.ToList().FindIndex(0, info => info == videoInfo);
                ISubtask subtask = SubtaskFactory.CreateSubtask(Info,
                                                                _selectionResult,
                                                                videoQualityInfo.Value,
                                                                index,
                        videoInfo,
                                                                Path.Combine(_selectionResult.OutputPath, subtaskResultFilename), addBranding);
                // A null subtask from the factory is skipped, so that video gets no subtask and no
                // event handlers.
                if (subtask != null)
                {
                    subtask.ActionChanged += SubtaskActionChanged;
                    subtask.StateChanged += SubtaskStateChanged;
                    subtask.Completed += SubtaskCompleted;
                    _subtasks.Add(subtask);
                }
            }
        }

        private void SubtaskCompleted(object sender, CompletedEventArgs e)
        {
            // Completion is checked on every subtask's Completed event and acts only once all
            // subtasks are Finished.
            if (_subtasks.All(subtask => subtask.State == State.Finished))
            {
                _taskUpdateTimer.Stop();
                _state = State.Finished;
                OnStateChanged(_state);
                if (_selectionResult.NeedToExportToiTunes)
                {
                    var iTunesExporter = new iTunesExporter();
                    // The file list covers every key of the selection, including videos for which
                    // no subtask was created.
                    var exportingFiles = _selectionResult.VideoQualityInfoMap.Keys.
                            Select(singleVideoInfo => Path.Combine(_selectionResult.OutputPath, FilenameTools.RemoveInvalidCharsFromFileName(singleVideoInfo.m_title) + _selectionResult.OutputType.GetFileExtension())).
                            ToList();
                    iTunesExporter.ConvertFinished(exportingFiles);
                }
                OnCompleted();
            }
        }

        private void SubtaskStateChanged(object sender, StateChangedEventArgs e)
        {
            // The combined state is recomputed from all subtasks on each change, before the error
            // check.
            _state = GetForegroundState(_subtasks);
            if (e.State == State.Error)
            {
                // Any subtask error stops the whole task, and the error is reported together with
                // the state.
                _error = e.Error;
                Stop();
                OnStateChanged(_state, _error);
                return;
            }

            IsAllTasksFinished();
            OnStateChanged(_state);
        }

        private bool IsAllTasksFinished()
        {
            return _subtasks.All(task => task.State == State.Finished);
        }

        private void SubtaskActionChanged(object sender, TaskActionEventArgs e)
        {
            // When several actions are present, Download takes priority over Convert and Convert
            // over Extract. If no subtask has any of these actions, the current action stays as it
            // was.
            if (_subtasks.Any(task => task.CurrentAction == TaskAction.Download))
                SetCurrentAction(TaskAction.Download);
            else if (_subtasks.Any(task => task.CurrentAction == TaskAction.Convert))
                SetCurrentAction(TaskAction.Convert);
            else if (_subtasks.Any(task => task.CurrentAction == TaskAction.Extract))
                SetCurrentAction(TaskAction.Extract);
        }

        #region Implementation of ITask

        public override double Progress { get { return _progress; } }
        public override double Processed { get { return _processed; } }
        public override double Speed { get { return _speed; } }

        public override int SpeedLimit
        {
            set
            {
                _subtasks.ForEach(subtask => subtask.SpeedLimit = value);
            }
        }

        public override double Size
        {
            get
            {
                // Zero means not computed yet, so while GetTotalSize returns 0 it is called again
                // on every read.
                if (_size != 0)
                    return _size;
                _size = GetTotalSize();
                return _size;
            }
        }

        /// <summary>
        /// Average throws if the subtask list is empty.
        /// </summary>
        public override double TotalProgress { get { return _subtasks.Average(subtask => subtask.TotalProgress); } }

        public double DownloadSpeed
        {
            get
            {
                return 0;
            }
        }

        public override TaskType TaskType
        {
            get { return TaskType.Episodes; }
        }

        public override List<string> TempPathes { get { return _tempPathes; } }

        public override TimeSpan EstimatedTime
        {
            // Aggregate without a seed sums the subtask estimates and throws if there are no
            // subtasks.
            get { return _subtasks.Select(subtask => subtask.EstimatedTime).Aggregate((span, timeSpan) => span + timeSpan); }
        }

        public override IError Error { get { return _error; } }
        public override State State { get { return _state; } }
        public override ISubtaskInfo Info { get { return _info; } }
        public override TaskAction CurrentAction { get { return _currentAction; } }
        private void SetCurrentAction(TaskAction value)
        {
            // ActionChanged is raised only when the action really changes.
            if (_currentAction == value)
                return;

            _currentAction = value;
            OnActionChanged(_currentAction);
        }

        public override void Pause()
        {
            // The timer is stopped first so that ticks stop recomputing the speed that is zeroed
            // below.
            _taskUpdateTimer.Stop();
            _subtasks.ForEach(subtask => subtask.Pause());
            _speed = 0;
            // For RTMP tasks caught during download, the progress and processed amount are reset
            // to zero and the reset is reported.
            if (Info.IsRTMPTask && CurrentAction == TaskAction.Download)
            {
                _progress = 0;
                _processed = 0;
                OnProgressChanged(_progress);
            }
        }
        /// <summary>
        /// Mirrors Pause, but puts the subtasks into their waiting mode so Continue can later
        /// resume them.
        /// </summary>
        public override void Wait()
        {
            _taskUpdateTimer.Stop();
            _subtasks.ForEach(subtask => subtask.Wait());
            _speed = 0;
            if (Info.IsRTMPTask && CurrentAction == TaskAction.Download)
            {
                _progress = 0;
                _processed = 0;
                OnProgressChanged(_progress);
            }
        }

        public override int Continue(int count)
        {
            // A task that was never started is started, a waiting one is resumed; each case
            // returns 1 as one task set going, and any other state returns 0.
            if (_state == State.Initialized)
            {
                Start(null);
                return 1;
            }
            if (_state == State.Waiting)
            {
                Resume();
                return 1;
            }
            return 0;
        }

        public override int WorkingTasksCount
        {
            // The whole episode set counts as a single working task.
            get { return 1; }
        }

        public override void Resume()
        {
            // Subtasks resume before the timer restarts, so the first tick sees them running.
            _subtasks.ForEach(subtask => subtask.Resume());
            _taskUpdateTimer.Start();
        }

        public override void Start(object parameters)
        {
            // The folder is created before any subtask starts writing into it; a creation failure
            // is only logged.
            CheckOutputFolder();
            foreach (ISubtask subtask in _subtasks)
                subtask.Start(parameters);
            _taskUpdateTimer.Start();
        }

        protected override void StopExecute()
        {
            _taskUpdateTimer.Stop();
            foreach (ISubtask subtask in _subtasks)
                subtask.Stop();
            // Stopping deletes the whole output folder, including files of subtasks that already
            // finished.
            FileOperations.RemoveFolder(_selectionResult.OutputPath);
        }

        public override void Restart()
        {
            // Only unfinished subtasks are restarted; the timer is not started here.
            foreach (ISubtask subtask in _subtasks.Where(subtask => subtask.State != State.Finished))
                subtask.Restart();
        }

        public override void Remove(ISubtask subtask)
        {
            _subtasks.Remove(subtask);
        }

        public override void ForEachItemsInfo(Action<ISubtaskInfo, double> action)
        {
            // Reports the whole task as one item, with Size scaled by 1024 as in the progress
            // calculation.
            action.Invoke(Info, Size * 1024);
        }

        public override void MakeFilesHidden()
        {
            var di = new DirectoryInfo(Info.OutputName);
            // The assignment replaces all existing attributes of the directory with Hidden alone.
            di.Attributes = FileAttributes.Hidden;
        }

        #endregion

        private void CheckOutputFolder()
        {
            // An empty or null output path skips folder creation entirely.
            if (string.IsNullOrEmpty(_selectionResult.OutputPath))
                return;
            if (!Directory.Exists(_selectionResult.OutputPath))
            {
                try
                {
                    Directory.CreateDirectory(_selectionResult.OutputPath);
                }
                catch (Exception e)
                {
                    // The exception is logged and swallowed, so Start goes on to start the
                    // subtasks.
                    Logger.ErrorException("Cannot create directory", e);
                }
            }
        }

        private double GetTotalSize()
        {
            var qualityInfos = _selectionResult.VideoQualityInfoMap.Values.ToList();
            // The total size is taken from the first quality entry and the task's duration only; a
            // null Info gives 0, and an empty map makes First throw.
            return Info == null ? 0 : QualityInfoExtensions.GetFileSize(qualityInfos.First(), Info.Duration, Info.IsOnlineExtraction);
        }
    }
}
