/*
 * Wraps one subtask, created from the selection, as a single-video task. Control calls are
 * forwarded to the subtask, and its progress, state, action and queue events are raised again as
 * this task's own, with State and Progress cached from the latest event. On completion the
 * optional export of the output path runs first, and Completed is raised after it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using VideoDownloader.Model.CustomEventArgs;
using VideoDownloader.Model.Enums;
using VideoDownloader.Model.Subtasks;
using VideoDownloader.Model.TaskParameter;
using VideoDownloader.Model.Actions;
using VideoDownloader.Model.Errors;
using NLog;
using VideoDownloader.Model.Conversion;

namespace VideoDownloader.Model.Tasks
{
    public class VideoTask : ATask
    {
        /// <summary>
        /// The temp path list is copied here, so paths the subtask adds later do not appear in
        /// TempPathes. The video info cast throws if the selection holds a different info type.
        /// </summary>
        public VideoTask(ISubtaskInfo info, VideoSelectionResult selectionResult, bool addBranding)
        {
            VideoQualityInfoMap = selectionResult.VideoQualityInfoMap;
            _selectionResult = selectionResult;
            _info = info;
            _subtask = SubtaskFactory.CreateSubtask(_info, selectionResult, selectionResult.QualityInfo, 0, (AlvaLin.SingleVideoInfo)selectionResult.AbstractVideoInfo, null, addBranding);
            _tempPathes = new List<string>(_subtask.TempPathes);
            SubscribeToSubtaskEvents();
        }

        private void SubscribeToSubtaskEvents()
        {
            _subtask.ProgressChanged += SubtaskProgressChanged;
            _subtask.StateChanged += SubtaskStateChanged;
            _subtask.Completed += SubtaskCompleted;
            _subtask.ActionChanged += SubTaskActionChanged;
            _subtask.QueueItemCompleted += SubTaskQueueItemCompleted;
            _subtask.QueueItemReadyToStart += SubtaskQueueItemReadyToStart;
        }

        private void SubtaskQueueItemReadyToStart(object sender, EventArgs e)
        {
            OnQueueItemReadyToStart(sender, e);
        }

        private void SubTaskQueueItemCompleted(object sender, EventArgs e)
        {
            OnQueueItemCompleted();
        }

        private void SubTaskActionChanged(object sender, TaskActionEventArgs e)
        {
            OnActionChanged(e.CurrentAction);
        }

        /// <summary>
        /// The export receives the selection's output path, not the subtask's output name.
        /// </summary>
        private void SubtaskCompleted(object sender, EventArgs e)
        {
            if (_selectionResult.NeedToExportToiTunes)
            {
                var iTunesExporter = new iTunesExporter();
                iTunesExporter.ConvertFinished(_selectionResult.OutputPath);
            }
            OnCompleted();
        }

        /// <summary>
        /// State mirrors the subtask's latest reported state, and the error is passed on only with
        /// Error. The Error property reads the subtask directly, not this event.
        /// </summary>
        private void SubtaskStateChanged(object sender, StateChangedEventArgs e)
        {
            _state = e.State;
            if (_state == State.Error)
            {
                OnStateChanged(_state, e.Error);
                return;
            }
            OnStateChanged(_state);
        }

        private void SubtaskProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            _progress = e.Progress;
            OnProgressChanged(_progress);
        }

        public override void Pause()
        {
            _subtask.Pause();
        }

        public override void Resume()
        {
            _subtask.Resume();
        }        

        public override void Wait()
        {
            _subtask.Wait();
        }

        /// <summary>
        /// The count is forwarded unchanged, including negative values.
        /// </summary>
        public override int Continue(int count)
        {
            return _subtask.Continue(count);
        }

        /// <summary>
        /// Always 1, whatever state the subtask is in.
        /// </summary>
        public override int WorkingTasksCount
        {
            get
            {
                return 1;
            }
        }
        
        public override void Start(object parameters)
        {
            _subtask.Start(parameters);
        }

        protected override void StopExecute()
        {
            _subtask.Stop();
        }

        public override List<string> TempPathes
        {
            get
            {
                return _tempPathes;
            }
        }

        public override void Restart()
        {
            if (_subtask != null)
            {
                _subtask.Restart();
            }
        }

        /// <summary>
        /// The subtask is stopped only when it is this task's own; it stays referenced and no event
        /// is raised here.
        /// </summary>
        public override void Remove(ISubtask subtask)
        {
            if (subtask == _subtask)
            {
                _subtask.Stop();
            }
        }

        public override void ForEachItemsInfo(Action<ISubtaskInfo, double> action)
        {
            action.Invoke(_subtask.Info, _subtask.Size);
        }

        /// <summary>
        /// Assigning Hidden replaces the file's other attributes. Failures such as a missing file
        /// are logged as warnings and not rethrown.
        /// </summary>
        public override void MakeFilesHidden()
        {
            try
            {
                File.SetAttributes(Info.OutputName, FileAttributes.Hidden);
            }
            catch (Exception e)
            {
                Logger.WarnException("Cannot make file hidden", e);
            }
        }

        /// <summary>
        /// Computed on each read from the selected quality, the video duration and the
        /// online-extraction flag, not from the subtask's Size.
        /// </summary>
        public override double Size
        {
            get
            {
                return _selectionResult.QualityInfo.GetFileSize(Info.Duration, Info.IsOnlineExtraction);
            }
        }

        /// <summary>
        /// Holds the value from the last ProgressChanged event, while TotalProgress reads the
        /// subtask live.
        /// </summary>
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
                return _subtask.TotalProgress;
            }
        }

        public override State State
        {
            get
            {
                return _state;
            }
        }

        public override ISubtaskInfo Info
        {
            get
            {
                return _info;
            }
        }

        public override double Processed
        {
            get
            {
                return _subtask.Processed;
            }
        }

        public override TaskType TaskType
        {
            get
            {
                return TaskType.SingleVideo;
            }
        }

        public override double Speed
        {
            get
            {
                return _subtask.Speed;
            }
        }

        public override int SpeedLimit
        {
            set
            {
                _subtask.SpeedLimit = value;
            }
        }

        public override TaskAction CurrentAction
        {
            get
            {
                return _subtask.CurrentAction;
            }
        }

        public override TimeSpan EstimatedTime
        {
            get
            {
                return _subtask.EstimatedTime;
            }
        }

        public override IError Error
        {
            get
            {
                return _subtask.Error;
            }
        }

        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        private readonly ISubtask _subtask;
        private double _progress;
        private State _state;

        private readonly List<string> _tempPathes;
        private readonly ISubtaskInfo _info;
        private readonly VideoSelectionResult _selectionResult;
    }
}
