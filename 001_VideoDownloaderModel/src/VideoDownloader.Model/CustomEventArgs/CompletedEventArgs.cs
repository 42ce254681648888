/*
 * Event data for a finished operation, carrying an untyped result such as an output file path; the
 * result is null when the parameterless constructor is used.
 */
using System;

namespace VideoDownloader.Model.CustomEventArgs
{
    public class CompletedEventArgs : EventArgs
    {
        private object _result;

        public CompletedEventArgs(object result)
        {
            _result = result;
        }

        public CompletedEventArgs()
        {
            _result = null;
        }

        public object Result
        {
            get { return _result; }
        }
    }
}
