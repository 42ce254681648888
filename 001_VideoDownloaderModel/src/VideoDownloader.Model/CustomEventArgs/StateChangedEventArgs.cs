/*
 * Immutable event data that pairs a new State with its error; the error defaults to null when none
 * is passed to the constructor.
 */
using System;
using VideoDownloader.Model.Errors;

namespace VideoDownloader.Model.CustomEventArgs
{
    public class StateChangedEventArgs : EventArgs
    {
        private readonly State _state;
	    private readonly IError _error;

        public StateChangedEventArgs(State state, IError error = null )
        {
            _state = state;
			_error = error;
        }

		public State State
        {
            get { return _state; }
        }

		public IError Error
		{
			get { return _error; }
		}

    }
}
