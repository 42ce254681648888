/*
 * Immutable event data carrying a single progress value, set once in the constructor and read
 * through Progress.
 */
using System;

namespace VideoDownloader.Model.CustomEventArgs
{
    public class ProgressChangedEventArgs : EventArgs
    {
        private readonly double _progress;

        public ProgressChangedEventArgs(double progress)
        {
            _progress = progress;
        }

        public double Progress
        {
            get { return _progress; }
        }

    }
}
