using System;
using System.Collections.Generic;
using System.Linq;
using VideoDownloader.Model;
using VideoDownloader.Model.Actions;
using VideoDownloader.Model.CustomEventArgs;
using VideoDownloader.Model.Errors;
using VideoDownloader.Model.Utils;
using VideoDownloader.Model.Enums;
using VideoDownloader.Model.Subtasks;
using VideoDownloader.Model.TaskParameter;
using Timer = System.Timers.Timer;

namespace VideoDownloader.Model.Tasks
{
    /// <summary>
    /// Common base for tasks. It provides event raising helpers and leaves the work to subclasses.
    /// QueueN drives it through Continue, Wait, CurrentAction and State.
    /// </summary>
    public abstract class ATask : ITask, VideoDownloader.Model.Subtasks.ISubtask, IAction, IStatefulProcess, IPlayable, IProgressable, IDownloadInfo, IProcessed, IQueueItem, IWaitable, IMultipleActions, IQueueItemCompleted, IPausable, ISizeChanged
    {
        
        public abstract TimeSpan EstimatedTime { get; }

        public abstract IError Error { get; }

        public abstract ISubtaskInfo Info { get; }

        public abstract double Size { get; }

        public abstract double TotalProgress { get; }

        public abstract TaskType TaskType { get; }

        public abstract void Restart();

        /// <summary>
        /// Gets or sets the speed limit in bytes per second for all tasks.
        /// </summary>
        /// <value>The speed limit in bytes per second for all tasks.</value>
        public abstract int SpeedLimit { set; }

        public abstract List<string> TempPathes { get; }

        public event SizeChangedEventHandler SizeChanged;

        public abstract void Remove(VideoDownloader.Model.Subtasks.ISubtask subtask);

        public abstract void ForEachItemsInfo(Action<ISubtaskInfo, double> action);

        public abstract void MakeFilesHidden();

        public abstract void Pause();

        public abstract void Resume();

        #region IAction members

        /// <summary>
        /// Подписывается на этот event для получения отчета о прогрессе текущего действия
        /// </summary>
        public event ProgressChangedEventHandler ProgressChanged;
        protected void OnProgressChanged(double progress)
        {
            if (this.ProgressChanged != null)
            {
                this.ProgressChanged(this, new ProgressChangedEventArgs(progress));
            }
        }

        public abstract double Progress { get; }

        /// <summary>
        /// Запускает процесс выполнения с параметрами
        /// </summary>
        public abstract void Start(object parameters);

        /// <summary>
        /// Останавливает процесс выполнения задачи вне зависимости от вложенности.
        /// </summary>
        public void Stop()
        {
            this.StopExecute();
        }

        protected abstract void StopExecute();
        #endregion


        #region IStatefulProcess members
        /// <summary>
        /// Подписывается на этот event для получения изменения состояния
        /// атомарного вызова в данный момент
        /// </summary>
        public event StateChangedEventHandler StateChanged;
        protected void OnStateChanged(State state, IError error = null)
        {
            if (this.StateChanged != null)
            {
                this.StateChanged(this, new StateChangedEventArgs(state, error));
            }
        }
        /// <summary>
        /// Состояние атомарного вызова в данный момент
        /// </summary>
        public abstract State State { get; }

        #endregion

        #region IDownloadInfo members
        /// <summary>
        /// Сведения о видео и выбранном для него качестве
        /// </summary>
        public Dictionary<AlvaLin.SingleVideoInfo, AlvaLin.QualityInfo> VideoQualityInfoMap { get; protected set; }
        #endregion

        #region IProcessed members

        public abstract double Processed { get; }

        public abstract double Speed { get; }
        #endregion
        public event CompletedEventHandler Completed;
        /// <summary>
        /// QueueN does not listen to Completed. Raising it alone does not reschedule the queue, so
        /// raise OnQueueItemCompleted for that.
        /// </summary>
        protected void OnCompleted()
        {
            if (Completed != null)
            {
                Completed(this, new CompletedEventArgs());
            }
        }

        #region IAction members

        /// <summary>
        /// Подписывается на этот event для получения изменения состояния
        /// в котором задача выполняется
        /// </summary>
        public event ActionChangedEventHandler ActionChanged;
        protected void OnActionChanged(TaskAction action)
        {

            if (ActionChanged != null)
            {
                ActionChanged(this, new TaskActionEventArgs(action));
            }
        }
        #endregion

        /// <summary>
        /// For all subtasks return current action.
        /// </summary>
        public abstract TaskAction CurrentAction { get; }

        #region IWaitable Members

        /// <summary>
        /// QueueN calls this on working tasks that exceed the limit, and on every working task when
        /// the queue itself is told to Wait.
        /// </summary>
        public abstract void Wait();

        #endregion

        #region IMultipleActions Members

        /// <summary>
        /// Continues the task by the specified count.
        /// </summary>
        /// <param name="count">Requested tasks count to start.</param>
        /// <returns>Actually started tasks count.</returns>
        public abstract int Continue(int count);

        public abstract int WorkingTasksCount { get; }

        #endregion

        #region IQueueItemCompleted Members

        public event QueueItemCompletedEventHandler QueueItemCompleted;
        /// <summary>
        /// QueueN subscribes to this and reschedules its queue each time it is raised.
        /// </summary>
        protected void OnQueueItemCompleted()
        {
            if (QueueItemCompleted != null)
            {
                QueueItemCompleted(this, new EventArgs());
            }
        }

        public event QueueItemReadyToStartEventHandler QueueItemReadyToStart;
        /// <summary>
        /// Passes the given sender through instead of this, so events from nested items can be
        /// relayed. QueueN ignores the sender.
        /// </summary>
        protected void OnQueueItemReadyToStart(object sender, EventArgs e)
        {
            var handler = QueueItemReadyToStart;
            if (handler != null)
            {
                handler(sender, e);
            }
        }

        #endregion

        protected void OnSizeChanged(double size)
        {
            if (SizeChanged != null)
            {
                SizeChanged(this, new SizeChangedEventArgs(size));
            }
        }

        /// <summary>
        /// Reduces the states of the given processes to a single one. The Select is lazy, so states
        /// are read when the reduction enumerates them.
        /// </summary>
        protected State GetForegroundState(IEnumerable<IStatefulProcess> statefulProcesses)
        {
            var states = statefulProcesses
                .Select(st => st.State);
            return states.GetForegroundState();
        }
    }
}
