/*
 * Converts a TimeSpan to whole microseconds: a tick is 100 ns, so dividing by 10 truncates toward
 * zero.
 */
using System;

namespace VideoDownloader.Common.Tools
{
    public static class TimeSpanExtensions
    {
        public static long ToMicroseconds(this TimeSpan span)
        {
            return span.Ticks / 10;
        }
    }
}
