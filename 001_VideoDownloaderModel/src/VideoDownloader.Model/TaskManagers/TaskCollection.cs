/*
 * Keeps a thread-shared list of download tasks and answers state queries about it. Add and Remove
 * copy the list under a lock and swap in the new copy, so readers never lock and enumerate
 * whichever snapshot they read. Queries filter tasks by State or CurrentAction. Bulk operations
 * (pause, resume, stop, speed limit) walk a snapshot and call into each task.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using VideoDownloader.Model.Enums;
using VideoDownloader.Model.Tasks;
using NLog;

namespace VideoDownloader.Model.TaskManagers
{
	public class TaskCollection
	{
		/// <summary>
		/// Replaced whole on every write and never changed in place after it is published.
		/// </summary>
		private IList<ITask> _tasks;
		private readonly object _lock;
		private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

		public TaskCollection()
		{
			_tasks = new List<ITask>();
			_lock = new object();
		}

		public void Add(ITask task)
		{
			lock (_lock)
			{
				// Copying and then appending leaves enumerations over the previous list
				// undisturbed; duplicates are not checked.
				var newTasks = new List<ITask>(_tasks)
							{
								task
							};
				Interlocked.Exchange(ref _tasks, newTasks);
			}
		}

		public void Remove(ITask task)
		{
			lock (_lock)
			{
				var collection = new List<ITask>(_tasks);
				// Removes only the first matching entry; a task that is absent leaves the copy
				// unchanged.
				collection.Remove(task);
				Interlocked.Exchange(ref _tasks, collection);
			}
		}

		public bool IsEmpty()
		{
			return !_tasks.Any();
		}

		public int Count
		{
			get { return _tasks.Count; }
		}

		public IEnumerable<ITask> GetDownloadingTasks()
		{
			return _tasks.Where(task => task.CurrentAction == TaskAction.Download);
		}

		public IEnumerable<ITask> GetWorkingTasks()
		{
			return _tasks.Where(task => task.State == State.Working);
		}

		public IEnumerable<ITask> GetWorkingPausedOrQueuedTasks()
		{
			return _tasks.Where(task => task.State == State.Working || task.State == State.Paused || task.State == State.Waiting || task.State == State.Initialized);
		}

		public IEnumerable<ITask> GetPausedTasks()
		{
			return _tasks.Where(task => task.State == State.Paused);
		}

		public void SetSpeedLimit(int speed)
		{
			foreach (var task in _tasks)
			{
				task.SpeedLimit = speed;
			}
		}

		public bool IsAllPaused()
		{
			// True only when the list is nonempty, no task is Working and at least one is Paused:
			// {Paused, Finished} gives true, {Finished, Error} gives false.
			if (_tasks.Count() > 0)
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
			if (_tasks.Count() > 0)
			{
				return _tasks.All(task => task.State == State.Error);
			}
			return false;
		}

		public bool IsAllCompleted()
		{
			// An empty collection returns true here, unlike IsAllFailed.
			return _tasks.All(task => task.State == State.Finished || task.State == State.Error);
		}

		public void PauseAll()
		{
			_logger.Info("Pausing all working tasks");
			foreach (var task in GetWorkingTasks())
			{
				task.Pause();
			}
			_logger.Info("All tasks paused");
		}

		public void ResumeAll()
		{
			_logger.Info("Resuming all paused tasks");
			foreach (var task in GetPausedTasks())
			{
				task.Resume();
			}
			_logger.Info("All tasks resumed");
		}

		public void RemoveAll()
		{
			_logger.Info("Stopping active tasks");
			foreach (var task in _tasks)
			{
				try
				{
					// A failing Stop is logged and the loop goes on to the next task.
					task.Stop();
				}
				catch (Exception ex)
				{
					_logger.WarnException("Cannot stop all tasks", ex);
				}
			}
			_logger.Info("All tasks stopped");
			System.Diagnostics.Trace.WriteLine("Done.");
		}

		public double GetTotalProgress()
		{
			var total = 0.0;
			var tasks = GetWorkingPausedOrQueuedTasks().ToList();
			if (tasks.Count > 0)
			{
				// Averages TotalProgress and divides by 100, so tasks at 40 and 80 give 0.6; with
				// no such tasks the result stays 0.
				total = tasks.Average(task => task.TotalProgress) / 100.0;
			}
			return total;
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
