/*
 * Keeps a set of subtasks as a copy-on-write list and answers state queries over it. Add, Remove
 * and RemoveAll build a new list under the lock and swap the reference in, while every query reads
 * the current list without locking. Pausing, resuming and speed limits are applied by iterating
 * those queries. GetTotalProgress turns the active tasks' progress into a single fraction.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using VideoDownloader.Model;
using NLog;
using VideoDownloader.Model.Enums;
using VideoDownloader.Model.Subtasks;

namespace VideoDownloader.Model.TaskManagers
{
    public class TaskCollection<T> where T : ISubtask
    {
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

        private IList<T> _tasks;
        /// <summary>
        /// Serialises writers only; readers never take it.
        /// </summary>
        private readonly object _lock;
        
        public TaskCollection()
        {
            _tasks = new List<T>();
            _lock = new object();
        }

        public TaskCollection(IEnumerable<T> tasks)
        {
            _tasks = new List<T>(tasks);
            _lock = new object();
        }

        public void Add(T task)
        {
            lock (_lock)
            {
                // Copy then swap, so a reader enumerating the old list is not disturbed by the
                // change.
                List<T> newTasks = new List<T>(_tasks) {task};
                Interlocked.Exchange(ref _tasks, newTasks);
            }
        }

        public void Remove(T task)
        {
            lock (_lock)
            {
                List<T> newTasks = new List<T>(_tasks);
                // Removes only the first equal occurrence; a missing task leaves the copy
                // unchanged, but the swap still happens.
                newTasks.Remove(task);
                Interlocked.Exchange(ref _tasks, newTasks);
            }
        }

        public bool IsEmpty()
        {
            return !_tasks.Any();
        }

        public int Count { get { return _tasks.Count(); } }

        /// <summary>
        /// Each query binds to the list referenced at call time, so later writes do not affect an
        /// enumeration already obtained.
        /// </summary>
        public IEnumerable<T> GetDownloadingTasks()
        {
            return _tasks.Where(task => task.CurrentAction == TaskAction.Download);
        }

        public IEnumerable<T> GetWorkingTasks()
        {
            return _tasks.Where(task => task.State == State.Working);
        }

        public IEnumerable<T> GetWorkingPausedOrQueuedTasks()
        {
            return _tasks.Where(task => task.State == State.Working || 
                                        task.State == State.Paused || 
                                        task.State == State.Waiting || 
                                        task.State == State.Initialized);
        }

        public IEnumerable<T> GetPausedTasks()
        {
            return _tasks.Where(task => task.State == State.Paused);
        }

        public IEnumerable<T> GetFailedTasks()
        {
            return _tasks.Where(task => task.State == State.Error);
        }

        public IEnumerable<T> GetCompletedTasks()
        {
            return _tasks.Where(task => task.State == State.Finished);
        }

        public void SetSpeedLimit(int speed)
        {
            foreach (var task in _tasks)
            {
                task.SpeedLimit = speed;
            }
        }


        /// <summary>
        /// True only when the list is non-empty, nothing is working and at least one task is
        /// paused; one paused and one finished task gives true, while all finished gives false.
        /// </summary>
        public bool IsAllPaused()
        {
            if (_tasks.Any())
            {
                if (_tasks.All(task => task.State != State.Working))
                {
                    return _tasks.Any(task => task.State == State.Paused);
                }
            }

            return false;
        }

        public bool IsAllFailed()
        {
            return _tasks.Any() && _tasks.All(task => task.State == State.Error);
        }

        /// <summary>
        /// Error counts as completed here, and an empty list returns true because All holds for no
        /// elements.
        /// </summary>
        public bool IsAllCompleted()
        {
            return _tasks.All(task => task.State == State.Finished || task.State == State.Error);
        }

        public void PauseAll()
        {
            _logger.Info("Pausing all working tasks");
            // The query is lazy over the current list, so Pause reaches tasks that are still
            // working when enumeration gets to them.
            foreach (T task in GetWorkingTasks())
            {
                task.Pause();
            }
            _logger.Info("All tasks paused");
        }

        public void ResumeAll()
        {
            _logger.Info("Resuming all paused tasks");
            foreach (T task in GetPausedTasks())
            {
                task.Resume();
            }
            _logger.Info("All tasks resumed");
        }

        /// <summary>
        /// Drops every task by swapping in an empty list; the tasks themselves receive no call
        /// here.
        /// </summary>
        public void RemoveAll()
        {
            _logger.Info("Stopping active tasks");
            try
            {
                lock (_lock) {
                    List<T> newTasks = new List<T>();
                    Interlocked.Exchange(ref _tasks, newTasks);
                }
            }
            catch (Exception ex)
            {
                _logger.WarnException("Cannot stop all tasks", ex);
            }
            _logger.Info("All tasks stopped");
            Trace.WriteLine("Done.");
        }

        /// <summary>
        /// Averages TotalProgress over working, paused, waiting and initialized tasks and divides
        /// by 100, so 50 and 100 give 0.75; finished and failed tasks are excluded, and with no
        /// matching tasks it returns 0 rather than calling Average on an empty list.
        /// </summary>
        public double GetTotalProgress()
        {
            double totalProgress = 0;
            List<T> workingBrokenOrQueuedTasks =
                GetWorkingPausedOrQueuedTasks().ToList();

            if (workingBrokenOrQueuedTasks.Count > 0)
            {
                totalProgress = workingBrokenOrQueuedTasks.Average(task => task.TotalProgress) / 100;
            }

            return totalProgress;
        }

        public bool IsAnyTaskPaused()
        {
            return _tasks.Any(task => task.State == State.Paused);
        }

        public bool IsAnyTaskWorking()
        {
            return _tasks.Any(task => task.State == State.Working);
        }
    }
}
