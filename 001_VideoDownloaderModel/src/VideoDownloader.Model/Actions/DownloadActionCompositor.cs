/*
 * Combines several download actions into one action that passes each command to all children and
 * merges their events into a single state, progress and completion. Add stores a child, subscribes
 * to its StateChanged, Completed and ProgressChanged events, and recomputes the combined state at
 * once. A child's state change recomputes Error and State, and a progress change republishes the
 * average of all children. A completion is forwarded only when every child reports Finished.
 * Commands such as Start reach only the actions already in the list, so children should be added
 * before they are started.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using VideoDownloader.Model.CustomEventArgs;
using VideoDownloader.Model.Errors;

namespace VideoDownloader.Model.Actions
{
	public class DownloadActionCompositor : IDownloadAction, IEnumerable<IDownloadAction>
	{
		#region Private members

		private State _state;
		private double _progress;
		/// <summary>
		/// Children in the order they were added; the aggregate getters, the commands and the event
		/// merging all read this list.
		/// </summary>
		private readonly IList<IDownloadAction> _actions = new List<IDownloadAction>();

		#endregion

		public DownloadActionCompositor()
		{
			State = State.Initialized;
		}

		/// <summary>
		/// Recomputing right after subscribing lets a child that is already in an error or other
		/// state show in the combined State without waiting for that child's next event.
		/// </summary>
		public void Add(IDownloadAction action)
		{
			_actions.Add(action);
			SubscribeToActionEvents(action);
			UpdateStates();
		}

		private void SubscribeToActionEvents(IDownloadAction action)
		{
			action.StateChanged += ActionOnStateChanged;
			action.Completed += ActionOnCompleted;
			action.ProgressChanged += ActionOnProgressChanged;
		}

		/// <summary>
		/// Runs on each child's completion, but only the call that finds every child Finished
		/// raises Completed, passing that last child's result as the file name. Example: with two
		/// children, the first completion sees one child still Working and does nothing; the second
		/// sees both Finished and fires. The cast expects each child's Result to be a string or
		/// null.
		/// </summary>
		private void ActionOnCompleted(object sender, CompletedEventArgs completedEventArgs)
        {
            var fileName = (string)completedEventArgs.Result;

            if (_actions.Select(action => action.State).All(state => state == State.Finished))
            {
                State = State.Finished; 
                OnCompleted(fileName);
            }
        }

		/// <summary>
		/// Any child's progress change republishes the average of all children, not that child's
		/// own value.
		/// </summary>
		private void ActionOnProgressChanged(object sender, ProgressChangedEventArgs progressChangedEventArgs)
		{
			Progress = GetTotalProgress();
		}

        #region IDownloadAction members
        public event StateChangedEventHandler StateChanged;

		public event CompletedEventHandler Completed;

		public State State
		{
			get
			{
				return _state;
			}
			private set
			{
				// Only real transitions raise StateChanged, so repeated UpdateStates calls that
				// produce the same state raise no event.
				if (_state == value)
				{
					return;
				}

				_state = value;
                OnStateChanged(_state, Error);
            }
		}

        public IError Error { get; private set; }

        public event ProgressChangedEventHandler ProgressChanged;
		
		public double Progress
		{
			get
			{
				return _progress;
			}
			// Unlike State, every assignment raises ProgressChanged, even when the average has not
			// changed.
			private set
			{
				_progress = value;
				OnProgressChanged(_progress);
			}
		}

		public TimeSpan EstimatedTime
		{
			get
			{
				// Reports the longest remaining time among the children; Max throws
				// InvalidOperationException when no child has been added.
				return _actions.Max(action => action.EstimatedTime);
			}
		}

		/// <summary>
		/// Exposes only the first child's temp paths and needs at least one child.
		/// </summary>
		public List<string> TempPathes { get { return _actions[0].TempPathes; } }
		public double Processed { get { return _actions.Sum(action => action.Processed); } }

		public double Speed { get { return _actions.Sum(action => action.Speed); } }

		public int SpeedLimit { set { foreach (var action in _actions) action.SpeedLimit = value; } }

		public void Wait()
		{
			foreach (var action in _actions)
				action.Wait();
		}

		public int Continue(int count)
		{
			// Calls Continue on every child, because Sum does not stop early, and returns 1 when
			// the sum of their results is positive, else 0. Example: children returning 0 and 3
			// give a sum of 3, so the result is 1.
			return (_actions.Sum(action => action.Continue(count)) > 0) ? 1 : 0;
		}

		public void Pause()
		{
			foreach (var action in _actions)
				action.Pause();
		}

		public void Resume()
		{
			foreach (var action in _actions)
				action.Resume();
		}

        #endregion IDownloadAction members

        #region Event handlers detailization

        private void OnProgressChanged(double progress)
		{
			var handler = ProgressChanged;
			if (handler != null)
			{
				handler(this, new ProgressChangedEventArgs(progress));
			}
		}

		private void OnCompleted(string outputFilename)
		{
			var handler = Completed;
			if (handler != null)
			{
				handler(this, new CompletedEventArgs(outputFilename));
			}
		}

        /// <summary>
        /// Public, so callers can push a state notification directly; it raises the event without
        /// changing _state.
        /// </summary>
        public void OnStateChanged(State state, IError error = null)
        {
            var handler = StateChanged;
            if (handler != null)
            {
                handler(this, new StateChangedEventArgs(state, error));
            }
        }
        #endregion

        #region Private methods

        private void ActionOnStateChanged(object sender, StateChangedEventArgs stateChangedEventArgs)
		{
			UpdateStates();
		}

		private void UpdateStates()
		{
			// Error is assigned before State so that the StateChanged event raised by the State
			// setter carries the first failing child's error, or null when no child is in an error
			// state.
			Error = _actions.Where(action => action.State.IsError()).Select(action => action.Error).FirstOrDefault();
			State = _actions.Select(action => action.State).GetForegroundStateWhenErrorImportant();
		}

		private double GetTotalProgress()
		{
			double total = 0;
			if (_actions.Any())
			{
				// A plain mean of the children's progress: 40 and 80 give 60. With no children the
				// result stays 0, which avoids Average throwing on an empty sequence.
				total = _actions.Average(action => action.Progress);
			}
			return total;
		}
		#endregion
        // ReSharper disable once ReturnTypeCanBeEnumerable.Global
        public IEnumerator<IDownloadAction> GetEnumerator()
        {
            return _actions.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
        /// <summary>
        /// Starts each child with the same parameters object, in list order.
        /// </summary>
        public void Start(object parameters)
        {
            foreach (var action in _actions)
                action.Start(parameters);
        }

        public void Stop()
        {
            foreach (IDownloadAction action in _actions)
                action.Stop();
        }

        public void Restart()
        {
            foreach (IDownloadAction action in _actions)
                action.Restart();
        }
    }
}
