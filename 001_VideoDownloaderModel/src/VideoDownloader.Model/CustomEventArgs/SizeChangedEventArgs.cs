/*
 * Event data carrying one double size value, fixed at construction and exposed read-only through
 * Size.
 */
namespace VideoDownloader.Model.CustomEventArgs
{
    using System;

    public class SizeChangedEventArgs : EventArgs
    {
        private readonly double _size;

        public SizeChangedEventArgs(double size)
        {
            this._size = size;
        }

        public double Size
        {
            get
            {
                return this._size;
            }
        }
    }
}
