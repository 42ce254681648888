/*
 * Stands in for a subtask whose work is already complete. It keeps only the info and size passed
 * to its constructor and reports fixed values for everything else: Finished state, no error, 100
 * progress, zero speed and zero remaining time. Its control methods do nothing, so starting,
 * stopping, pausing or waiting on it has no effect.
 */
using System;
using System.Collections.Generic;
using VideoDownloader.Model;
using VideoDownloader.Model.Errors;
using VideoDownloader.Model.TaskParameter;

namespace VideoDownloader.Model.Subtasks
{
    public class FinishedSubtask : ISubtask
    {
        public FinishedSubtask(ISubtaskInfo info, double size)
        {
            Size = size;
            Info = info;
        }

        public void Start(object parameters) { }

        public void Stop() { }

        public void Restart() { }

        public event VideoDownloader.Model.StateChangedEventHandler StateChanged;

        public event VideoDownloader.Model.CompletedEventHandler Completed;

        public State State
        {
            get
            {
                return State.Finished;
            }
        }

        public IError Error
        {
            get { return null; }
        }

        public event VideoDownloader.Model.ProgressChangedEventHandler ProgressChanged;

        public double Progress
        {
            get
            {
                return 100;
            }
        }

        public TimeSpan EstimatedTime
        {
            get { return TimeSpan.Zero; }
        }

        /// <summary>
        /// A new empty list is built on each read, so items a caller adds are not kept.
        /// </summary>
        public System.Collections.Generic.List<string> TempPathes
        {
            get { return new List<string>(); }
        }

        /// <summary>
        /// Nothing in this class sets this, so it stays 0.
        /// </summary>
        public double Processed { get; private set; }

        public double Speed
        {
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// The stored value is never read here, so a limit has no effect.
        /// </summary>
        public int SpeedLimit { private get; set; }

        public void Wait() { }

        /// <summary>
        /// Returns 1 whatever count is passed.
        /// </summary>
        public int Continue(int count)
        {
            return 1;
        }

        public VideoDownloader.Model.Enums.TaskAction CurrentAction
        {
            get 
            {
                return Enums.TaskAction.Download;
            }
        }

        public event ActionChangedEventHandler ActionChanged;

        public event QueueItemCompletedEventHandler QueueItemCompleted;

        public event QueueItemReadyToStartEventHandler QueueItemReadyToStart;

        public int WorkingTasksCount { get { return 0; } }

        public void Pause() { }

        public void Resume() { }

        public event SizeChangedEventHandler SizeChanged;

        public double TotalProgress
        {
            get 
            { 
                return 100;
            }
        }

        /// <summary>
        /// Holds the size given at construction, because it cannot be worked out from a download
        /// that never runs here.
        /// </summary>
        public double Size { get; private set; }

        public ISubtaskInfo Info { get; private set; }
    }
}
