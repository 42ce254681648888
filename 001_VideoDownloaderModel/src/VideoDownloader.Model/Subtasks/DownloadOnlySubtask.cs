/*
 * Wraps a single download action as a subtask with no follow-up step. The action is built in the
 * constructor by letting the quality info visit a creator object, and its progress, state and
 * completion events are relayed as this subtask's events. Control calls such as Start, Pause and
 * Stop are forwarded to the action and do nothing when building it failed. In that case the state
 * is Error, and Error returns the stored initialization error.
 */
using System;
using System.Collections.Generic;
using VideoDownloader.Model;
using VideoDownloader.Model.Actions;
using VideoDownloader.Model.CustomEventArgs;
using VideoDownloader.Model.ErrorHandlers;
using VideoDownloader.Model.Errors;
using VideoDownloader.Model.Enums;
using VideoDownloader.Model.TaskParameter;

namespace VideoDownloader.Model.Subtasks
{
	public class DownloadOnlySubtask : ISubtask
	{
		private IDownloadAction _action;

		private double _progress;

		private State _state = State.Initialized;

		private IError _initError;

		private readonly AlvaLin.SingleVideoInfo _videoInfo;

		private readonly AlvaLin.QualityInfo _qualityInfo;

		private readonly string _path;

		private readonly DownloaderErrorHandler _errorHandler;

		private readonly bool _isPersistent;

		/// <summary>
		/// The persistence flag is read from selectionResult.PersistentParameters, so that object
		/// must be non-null here.
		/// </summary>
		public DownloadOnlySubtask(ISubtaskInfo subtaskInfo, AbstractSelectionResult selectionResult, string filename, AlvaLin.QualityInfo qualityInfo, AlvaLin.SingleVideoInfo info)
		{
			Info = subtaskInfo;
			_errorHandler = new DownloaderErrorHandler();
			_videoInfo = info;
			_qualityInfo = qualityInfo;
			_path = filename;
			_isPersistent = selectionResult.PersistentParameters.IsPersistent;
			InitAction();
			_progress = 0.0;
		}

		/// <summary>
		/// The creator gets the temp folder name, the segment count from application settings and
		/// the file operations. After Visit, its DownloadAction property supplies the action that
		/// gets subscribed.
		/// </summary>
		private void InitAction()
		{
			try
			{
				var qualityInfoActionCreator = new QualityInfoActionCreator(_videoInfo, _errorHandler, _isPersistent, null, _path, new MediaPathCreator(ModelResources.DownloaderTempFolderName), Common.ApplicationSettings.Instance.SegmentsCount, new SimpleFileOperations());
				_qualityInfo.Visit(qualityInfoActionCreator);
				_action = qualityInfoActionCreator.DownloadAction;
				_action.ProgressChanged += DownloadActionProgressChanged;
				_action.StateChanged += ActionStateChanged;
				_action.Completed += ActionCompleted;
			}
			catch (Exception)
			{
				_state = State.Error;
				_initError = new DownloadError(DownloadError.InitlalizationError);
				OnStateChanged(_state, _initError);
			}
		}

		private void ActionCompleted(object sender, EventArgs e)
		{
			// Events from an action other than the current one are ignored, so a replaced action
			// cannot complete this subtask.
			if (sender != _action)
			{
				return;
			}
			// Completed is raised before QueueItemCompleted.
			OnCompleted(e);
			OnDownloadCompleted(e);
		}

		private void ActionStateChanged(object sender, StateChangedEventArgs e)
		{
			// The state is cached, so State returns the last value reported by the action.
			_state = e.State;
			OnStateChanged(_state, e.Error);
		}

		private void DownloadActionProgressChanged(object sender, ProgressChangedEventArgs e)
		{
			_progress = e.Progress;
			OnProgressChanged(_progress);
		}

		public void Pause()
		{
			_action?.Pause();
		}

		public void Resume()
		{
			_action?.Resume();
		}

		public void Wait()
		{
			_action?.Wait();
		}

		public int Continue(int count)
		{
			return _action?.Continue(count) ?? 0;
		}

		public void Start(object parameters)
		{
			if (_action != null)
			{
				_action.Start(parameters);
			}
		}

		public void Stop()
		{
			if (_action != null)
			{
				_action.Stop();
			}
		}

		public List<string> TempPathes
		{
			get
			{
				return _action?.TempPathes ?? new List<string>();
			}
		}

		/// <summary>
		/// Tears the action down and builds a fresh one. Handlers are detached from the old action
		/// before InitAction replaces _action, and then the new action starts with null parameters.
		/// </summary>
		public void Restart()
		{
			if (_action == null)
			{
				return;
			}
			Stop();
			_action.ProgressChanged -= DownloadActionProgressChanged;
			_action.StateChanged -= ActionStateChanged;
			_action.Completed -= ActionCompleted;
			InitAction();
			Start(null);
		}

		public event StateChangedEventHandler StateChanged;

		public void OnStateChanged(State state, IError error = null)
		{
			StateChangedEventHandler stateChangedEventHandler = StateChanged;
			if (stateChangedEventHandler != null)
			{
				stateChangedEventHandler(this, new StateChangedEventArgs(state, error));
			}
		}

		public event CompletedEventHandler Completed;

		/// <summary>
		/// The incoming args are not passed on; listeners always receive a new CompletedEventArgs.
		/// </summary>
		public void OnCompleted(EventArgs e)
		{
			CompletedEventHandler completedEventHandler = Completed;
			if (completedEventHandler != null)
			{
				completedEventHandler(this, new CompletedEventArgs());
			}
		}

		public event ProgressChangedEventHandler ProgressChanged;

		public void OnProgressChanged(double progress)
		{
			ProgressChangedEventHandler progressChangedEventHandler = ProgressChanged;
			if (progressChangedEventHandler != null)
			{
				progressChangedEventHandler(this, new ProgressChangedEventArgs(progress));
			}
		}

		/// <summary>
		/// Total progress equals the single action's progress, since this subtask has no further
		/// steps.
		/// </summary>
		public double TotalProgress
		{
			get
			{
				return Progress;
			}
		}

		public State State
		{
			get
			{
				return _state;
			}
		}

		public TimeSpan EstimatedTime
		{
			get
			{
				return _action?.EstimatedTime ?? TimeSpan.Zero;
			}
		}

		public IError Error
		{
			get
			{
				// Without an action, the only error is the one recorded by a failed build.
				return _action == null ? _initError : _action.Error;
			}
		}

		public double Progress
		{
			get
			{
				return _progress;
			}
		}

		public double Processed
		{
			get
			{
				return _action?.Processed ?? 0;
			}
		}

		public double Speed
		{
			get
			{
				return _action?.Speed ?? 0;
			}
		}

		public int SpeedLimit
		{
			set
			{
				if (_action != null)
				{
					_action.SpeedLimit = value;
				}
			}
		}

		/// <summary>
		/// Size comes from the quality info, not from the action, so it is known before the
		/// download starts.
		/// </summary>
		public double Size
		{
			get
			{
				return _qualityInfo.m_size;
			}
		}

		/// <summary>
		/// Always Download, because this subtask performs no other step; WorkingTasksCount is
		/// likewise fixed at 1.
		/// </summary>
		public TaskAction CurrentAction
		{
			get
			{
				return TaskAction.Download;
			}
		}

		public ISubtaskInfo Info { get; private set; }

		public event ActionChangedEventHandler ActionChanged;

		public event QueueItemCompletedEventHandler QueueItemCompleted;

		private void OnDownloadCompleted(EventArgs e)
		{
			QueueItemCompletedEventHandler queueItemCompletedEventHandler = QueueItemCompleted;
			if (queueItemCompletedEventHandler != null)
			{
				queueItemCompletedEventHandler(this, e);
			}
		}

		public event QueueItemReadyToStartEventHandler QueueItemReadyToStart;

		private void OnQueueItemReadyToStart(EventArgs e)
		{
			QueueItemReadyToStartEventHandler queueItemReadyToStartEventHandler = QueueItemReadyToStart;
			if (queueItemReadyToStartEventHandler != null)
			{
				queueItemReadyToStartEventHandler(this, e);
			}
		}

		public event SizeChangedEventHandler SizeChanged;

		protected void OnSizeChanged(double size)
		{
			var sizeChanged = SizeChanged;
			if (sizeChanged != null)
				sizeChanged(this, new SizeChangedEventArgs(size));
		}

		public int WorkingTasksCount
		{
			get
			{
				return 1;
			}
		}
	}
}
