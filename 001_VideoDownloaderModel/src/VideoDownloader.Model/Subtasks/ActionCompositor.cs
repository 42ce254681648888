/*
 * Runs a declared sequence of task actions one after another as a single subtask, and re-raises
 * each action's events as its own. The constructor creates and subscribes only the first action.
 * When an action completes, ActionCompleted unsubscribes it and builds parameters for the next
 * declared action from the completed action's result. It then creates that action and raises
 * QueueItemReadyToStart, so the owner starts it; Completed is raised after the last one. Start,
 * Stop, Pause and similar calls reach only the current action, while _actions keeps every action
 * created so far for TotalProgress.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VideoDownloader.Model;
using VideoDownloader.Model.Actions;
using VideoDownloader.Model.Errors;
using AlvaLin;
using VideoDownloader.Model.CustomEventArgs;
using VideoDownloader.Model.Enums;
using VideoDownloader.Model.Interfaces;
using VideoDownloader.Model.Parsing;
using VideoDownloader.Model.TaskParameter;
using VideoDownloader.Model.Conversion;
using System.IO;
using VideoDownloader.Model.ActionParameters;
using MyDownloader.Core;

namespace VideoDownloader.Model.Subtasks
{
	public class ActionCompositor : ISubtask
	{
		#region Fields

		/// <summary>
		/// Every action created so far, in creation order, including finished ones; TotalProgress
		/// sums over this list.
		/// </summary>
		private readonly List<IAction> _actions;
		/// <summary>
		/// The only action whose events are subscribed and which receives control calls.
		/// </summary>
		private IAction _current;
		private State _state;
		/// <summary>
		/// The next action is found with IndexOf on the current action's kind, so with a repeated
		/// kind the first occurrence decides which action follows.
		/// </summary>
		private readonly List<TaskAction> _actionsDeclarations;
		private readonly SingleVideoInfo _videoInfo;
		/// <summary>
		/// May stay null when none is passed in; a Detect result replaces it, and Size reports 0
		/// while it is null.
		/// </summary>
		private QualityInfo _qualityInfo;
		private readonly string _finalOutputName;
		private readonly ConversionType _conversionType;
		/// <summary>
		/// The last declared action; it decides whether intermediate outputs get a temp path or the
		/// final file name.
		/// </summary>
		private readonly TaskAction _finalActionName;

		#endregion

		#region Refactoring

		/// <summary>
		/// Builds a fresh TaskInfo from the passed flags, but takes the action and output name from
		/// the whole sequence rather than the first step; m_duration 90 gives a Duration of 1:30.
		/// </summary>
		private void UpdateSubtaskInfo(ISubtaskInfo info)
		{
			Info = new TaskInfo()
			{
				SiteID = info.SiteID,
				IsRTMPTask = info.IsRTMPTask,
				IsForcedOfflineExtract = info.IsForcedOfflineExtract,
				NeedToExportToiTunes = info.NeedToExportToiTunes,
				SelectedAction = _finalActionName,
				UseOnlineExtractionIfAvailable = info.UseOnlineExtractionIfAvailable,
				OutputName = _finalOutputName,
				Title = _videoInfo.m_title,
				Duration = TimeSpan.FromSeconds(_videoInfo.m_duration),
				Url = _videoInfo.m_url,
				AbstractInfo = info.AbstractInfo
			};
		}

		private void SubscribeToActionEvents(IAction action)
		{
			action.Completed += ActionCompleted;
			action.ProgressChanged += ActionProgressChanged;
			action.StateChanged += ActionStateChanged;
		}

		private void UnsubscribeFromActionEvents(IAction action)
		{
			action.Completed -= ActionCompleted;
			action.ProgressChanged -= ActionProgressChanged;
			action.StateChanged -= ActionStateChanged;
		}

		void ActionStateChanged(object sender, VideoDownloader.Model.CustomEventArgs.StateChangedEventArgs e)
		{
			// Error is stored before State is set because the State setter passes Error along with
			// StateChanged.
			if (e.Error != null)
			{
				Error = e.Error;
			}
			if (e.State == State.Finished)
			{
				//nothing to do untill all actions are finished otherwise state is finished and no way to start or stop task
				if (!HasNextAction())
				{
					State = e.State;
				}
				return;
			}
			State = e.State;
		}

		/// <summary>
		/// Ignores the value in e and reports the current action's Progress.
		/// </summary>
		void ActionProgressChanged(object sender, VideoDownloader.Model.CustomEventArgs.ProgressChangedEventArgs e)
		{
			OnProgressChanged(Progress);
		}

		/// <summary>
		/// With declarations [Detect, Download, Convert], current Download gives 1+1 &lt; 3, so
		/// true; current Convert gives 3 &lt; 3, so false.
		/// </summary>
		private bool HasNextAction()
		{
			return (_actionsDeclarations.IndexOf(_current.ToTaskAction()) + 1) < _actionsDeclarations.Count;
		}

		private void ActionCompleted(object sender, VideoDownloader.Model.CustomEventArgs.CompletedEventArgs e)
		{
			// Unsubscribing first keeps later events of the finished action from reaching this
			// compositor; QueueItemCompleted is raised for every finished action, before the next
			// is created.
			UnsubscribeFromActionEvents(_current);

			OnQueueItemCompleted(new EventArgs());

			if (HasNextAction())
			{
				StartNextAction(e);
			}
			else
			{
				OnCompleted();
			}
		}

		/// <summary>
		/// Creates the next action but does not start it; the owner starts it in response to
		/// QueueItemReadyToStart.
		/// </summary>
		private void StartNextAction(VideoDownloader.Model.CustomEventArgs.CompletedEventArgs e)
		{
			var nextActionName = _actionsDeclarations[(_actionsDeclarations.IndexOf(_current.ToTaskAction()) + 1)];
			IActionParameters nextActionParameters = PrepareActionParameters(e);
			IAction nextAction = ActionFactory.CreateAction(nextActionName, nextActionParameters);
			_current = nextAction;

			// Re-applies the stored limit through the setter so the newly created action gets it
			// when it implements IDownloadInfo.
			SpeedLimit = _speedLimit;
			_actions.Add(_current);
			SubscribeToActionEvents(_current);
			// Pushes the new action's state, kind and progress to listeners so they switch over
			// from the finished action.
			SendEvents(_current);

			OnQueueItemReadyToStart(new EventArgs());
		}

		/// <summary>
		/// Returns a random file name under the downloader folder in the system temp directory;
		/// nothing here creates that folder or file.
		/// </summary>
		public static string GetTempPath()
		{
			var tempPath = Path.GetTempPath();
			var tempFilename = Path.GetRandomFileName();
			return Path.Combine(tempPath, ModelResources.DownloaderTempFolderName, tempFilename);
		}

		private void SendEvents(IAction current)
		{
			State = current.State;
			OnActionChanged(current);
			OnProgressChanged(current.Progress);
		}

		#endregion

		/// <summary>
		/// Throws ArgumentException for a null or empty declaration list; selectionResult and
		/// parameters are dereferenced without checks.
		/// </summary>
		public ActionCompositor(List<TaskAction> actionsDeclarations, ISubtaskInfo subtaskInfo, AbstractSelectionResult selectionResult, string filename, SingleVideoInfo videoInfo, PlaylistQuality playlistQuality, QualityInfo qualityInfo, PersistentParameters parameters)
		{
		    if (actionsDeclarations == null || !actionsDeclarations.Any())
		    {
		        throw new ArgumentException();
		    }

		    _videoInfo = videoInfo;
		    if (qualityInfo != null)
		    {
		        _qualityInfo = qualityInfo;
		    }

		    _finalOutputName = filename;
		    _conversionType = selectionResult.OutputType.ToConversionType();

		    _actions = new List<IAction>();
		    _actionsDeclarations = actionsDeclarations;
		    // Only the first stored temp filename is used; it is null when the list is empty.
		    _tempOutputName = parameters.TempFilenames.Any() ? parameters.TempFilenames[0] : null;

		    var firstActionName = actionsDeclarations.First();
		    _finalActionName = actionsDeclarations.Last();

		    // If the sequence ends in Extract or Convert, the first action writes to a random temp
		    // path; a sequence that starts with Convert writes straight to the final name instead.
		    string outputName = GetOutputFileName(_finalActionName);
		    if (firstActionName == TaskAction.Convert) //for convert case only
		    {
		        outputName = _finalOutputName;
		    }

		    // playlistQuality is used only here; later actions receive
		    // PlaylistQuality.FullHDQuality.
		    IActionParameters actionParameters = ActionParametersFactory.CreateActionParameters
		        (firstActionName, _videoInfo, outputName, _qualityInfo, _conversionType, _tempOutputName, false, playlistQuality, null, subtaskInfo.AbstractInfo);

		    _current = ActionFactory.CreateAction(firstActionName, actionParameters);
		    _actions.Add(_current);

		    SubscribeToActionEvents(_current);
		    OnActionChanged(_current);

		    UpdateSubtaskInfo(subtaskInfo);

		    State = _current.State;
		}

		public VideoDownloader.Model.Enums.TaskAction CurrentAction
		{
		    get { return _current.ToTaskAction(); }
		}

		/// <summary>
		/// Processed and Speed report 0 when the current action does not implement IProcessed.
		/// </summary>
		public double Processed
		{
			get
			{
				if (_current is IProcessed)
				{
					return (_current as IProcessed).Processed;
				}
				return 0;
			}
		}

		public double Speed
		{
			get
			{
				if (_current is IProcessed)
				{
					return (_current as IProcessed).Speed;
				}
				return 0;
			}
		}

		#region Speed Limit

		int _speedLimit = 0;

		/// <summary>
		/// Write-only; the value is kept so it carries over to later actions, and it is applied
		/// only to actions implementing IDownloadInfo.
		/// </summary>
		public int SpeedLimit
		{
			set
			{
				_speedLimit = value;
				var pausableDownloadingAction = _current as IDownloadInfo;
				if (pausableDownloadingAction != null)
				{
					pausableDownloadingAction.SpeedLimit = _speedLimit;
				}
			}
		}

		#endregion

		public void Wait()
		{
			(_current as IWaitable)?.Wait();
		}

		/// <summary>
		/// Returns 0 when the current action is not IWaitable.
		/// </summary>
		public int Continue(int count)
		{
			return (_current as IWaitable)?.Continue(count) ?? 0;
		}

		public List<string> TempPathes
		{
			get { return _current.TempPathes; }
		}

		#region ISubtask

		/// <summary>
		/// An error state reports 100. Otherwise the progress of created Download and Convert
		/// actions is summed and divided by how many such actions are declared, so actions not yet
		/// created count as 0; e.g. [Detect, Download, Convert] with Download at 100 and Convert at
		/// 40 gives 140 / 2 = 70.
		/// </summary>
		public double TotalProgress
		{
			get
			{
				if (State.IsError())
				{
					return 100;
				}

				List<TaskAction> progressableActions = 
				    new List<TaskAction>() { TaskAction.Download, TaskAction.Convert };
				
			    double totalProgress =
				    _actions.Where(action => progressableActions.Contains(action.ToTaskAction()))
				        .Sum(action => ((IProgressable)action).Progress);

				//exclude actions without total progress declaration
				int toDivideParts = _actionsDeclarations.Count(progressableActions.Contains);
				if (toDivideParts > 0)
				{
				    return totalProgress / toDivideParts;
				}
				return 0;
			}
		}

		public double Size
		{
			get { return _qualityInfo == null ? 0 : _qualityInfo.m_size; }
		}

		public ISubtaskInfo Info { get; private set; }

		public void Start(object parameters)
		{
			_current.Start(parameters);
		}

		public void Stop()
		{
			_current.Stop();
		}

		/// <summary>
		/// Raising ready-to-start again lets the owner start the restarted action.
		/// </summary>
		public void Restart()
		{
			_current.Restart();
			OnQueueItemReadyToStart(new EventArgs());
		}

		public State State
		{
			get { return _state; }
			// Setting an unchanged value raises nothing. An error state also raises
			// QueueItemCompleted, ahead of StateChanged, which carries the current Error.
			private set
			{
				if (_state == value)
				{
					return;
				}

				_state = value;
				if (_state.IsError())
				{
					OnQueueItemCompleted(new EventArgs());
				}
				OnStateChanged(_state, Error);
			}
		}

		public IError Error { get; private set; }

		public void Pause()
		{
			(_current as IPausable)?.Pause();
		}

		public void Resume()
		{
			(_current as IPausable)?.Resume();
		}

		#endregion

		#region IProgressable

		/// <summary>
		/// Reports only the current action, unlike TotalProgress, which covers the whole sequence.
		/// </summary>
		public double Progress
		{
			get
			{
				return _current.Progress;
			}
		}

		public TimeSpan EstimatedTime
		{
			get { return _current.EstimatedTime; }
		}

		#endregion

		#region ProgressChanged

		public event ProgressChangedEventHandler ProgressChanged;

		private void OnProgressChanged(double progress)
		{
			var handler = ProgressChanged;
			if (handler != null)
			{
				handler(this, new VideoDownloader.Model.CustomEventArgs.ProgressChangedEventArgs(progress));
			}
		}

		#endregion

		#region StateChanged

		public event StateChangedEventHandler StateChanged;

		private void OnStateChanged(State state, IError error = null)
		{
			var handler = StateChanged;
			if (handler != null)
			{
				handler(this, new VideoDownloader.Model.CustomEventArgs.StateChangedEventArgs(state, error));
			}
		}

		#endregion

		#region Completed

		public event CompletedEventHandler Completed;

		private void OnCompleted()
		{
			var handler = Completed;
			if (handler != null)
			{
				handler(this, new VideoDownloader.Model.CustomEventArgs.CompletedEventArgs());
			}
		}

		#endregion

		#region ActionChanged

		public event ActionChangedEventHandler ActionChanged;

		private void OnActionChanged(IAction action)
		{
			var handler = ActionChanged;
			if (handler != null)
			{
				handler(this, new TaskActionEventArgs(action.ToTaskAction()));
			}
		}

		#endregion

		#region QueueItemCompleted

		public event QueueItemCompletedEventHandler QueueItemCompleted;

		private void OnQueueItemCompleted(EventArgs e)
		{
			var handler = QueueItemCompleted;
			if (handler != null)
			{
				handler(this, e);
			}
		}

		#endregion

		#region QueueItemReadyToStart

		public event QueueItemReadyToStartEventHandler QueueItemReadyToStart;

		private void OnQueueItemReadyToStart(EventArgs e)
		{
			var handler = QueueItemReadyToStart;
			if (handler != null)
			{
				handler(this, e);
			}
		}

		#endregion

		#region SizeChanged

		public event SizeChangedEventHandler SizeChanged;

		protected void OnSizeChanged(double size)
		{
			var handler = SizeChanged;
			if (handler != null)
			{
				handler(this, new SizeChangedEventArgs(size));
			}
		}

		#endregion

		/// <summary>
		/// Builds parameters for the action after the one that just completed, according to the
		/// completed action's kind. After Detect, the quality and abstract info from its result are
		/// kept, and Info gets the selected quality and a thumbnail. After Restore, the output name
		/// comes from the restored quality info, and the restored downloader is passed on. After
		/// Download, the downloaded path becomes the next action's temp input. Any other kind
		/// leaves the output names empty.
		/// </summary>
		private IActionParameters PrepareActionParameters(VideoDownloader.Model.CustomEventArgs.CompletedEventArgs e)
		{
		    string outputName = String.Empty;
		    string tempOutput = string.Empty;
		    IDownloader restoredDownloader = null;
		    AbstractInfo abstractInfo = null;
		    var action = _current.ToTaskAction();
		    switch (action)
		    {
		        case TaskAction.Detect:
		            var resultParameters = e.Result as ResultParameters;
		            // A Detect result that is not ResultParameters keeps the earlier _qualityInfo.
		            if (resultParameters != null)
		            {
		                _qualityInfo = resultParameters.Info;
		                abstractInfo = resultParameters.AbstractInfo;
		                Info.AbstractInfo = resultParameters.AbstractInfo;
		            }

		            outputName = GetOutputFileName(_finalActionName);

		            Info.SelectedQuality = _qualityInfo;
		            Info.Thumbnail = new ThumbnailTools().LoadImage(_videoInfo.m_thumbnail);
		            break;
		        case TaskAction.Restore:
		            var resultQualityInfoParameters = e.Result as ResultParameters;
		            if (resultQualityInfoParameters != null)
		            {
		                outputName = GetOutputFileNameForFinalAction(resultQualityInfoParameters.Info);
		                // The restored quality info's ToString value becomes the next action's
		                // temp input.
		                tempOutput = resultQualityInfoParameters.Info.ToString();
		                restoredDownloader = resultQualityInfoParameters.RestoredDownloader;
		                abstractInfo = resultQualityInfoParameters.AbstractInfo;
		                Info.AbstractInfo = resultQualityInfoParameters.AbstractInfo;
		            }
		            break;
		        case TaskAction.Download:
		            var downloadedPath = e.Result as string;
		            outputName = _finalOutputName;
		            if (downloadedPath != null)
		            {
		                tempOutput = downloadedPath;
		            }
		            break;
		    }

		    // The next action's kind is the declaration after the completed one, found by IndexOf
		    // as in HasNextAction.
		    return ActionParametersFactory.CreateActionParameters(_actionsDeclarations[_actionsDeclarations.IndexOf(action) + 1], _videoInfo, outputName, _qualityInfo, _conversionType, tempOutput, false, PlaylistQuality.FullHDQuality, restoredDownloader, abstractInfo);
		}

		/// <summary>
		/// Extract and Convert get a fresh random temp path on every call; any other action writes
		/// to the final output name.
		/// </summary>
		private string GetOutputFileName(TaskAction actionName)
		{
			string outputName;

			if (actionName == TaskAction.Extract || actionName == TaskAction.Convert)
			{
				outputName = GetTempPath();
			}
			else
			{
				outputName = _finalOutputName;
			}

			return outputName;
		}

		/// <summary>
		/// Same rule as GetOutputFileName, but the temp path is derived by visiting the restored
		/// quality info with a TempPathCreator seeded from the stored temp filename.
		/// </summary>
		private string GetOutputFileNameForFinalAction(QualityInfo info)
		{
			string outputName;

			if (_finalActionName == TaskAction.Extract || _finalActionName == TaskAction.Convert)
			{
				var tempPathCreator = new TempPathCreator(_tempOutputName);
				info.Visit(tempPathCreator);
				outputName = tempPathCreator.TempPath;
			}
			else
			{
				outputName = _finalOutputName;
			}

			return outputName;
		}

		private readonly string _tempOutputName;
		/// <summary>
		/// Always 1, however many actions are declared.
		/// </summary>
		public int WorkingTasksCount
		{
			get
			{
				return 1;
			}
		}
	}
}
