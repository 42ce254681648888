/*
 * Keeps one progress value per stream for the whole program. Entries are keyed by the stream's
 * hash code, not the stream itself, so streams with equal hash codes share an entry. Entries are
 * never removed, and GetProgress returns 0 for a stream never set.
 */
using System.Collections.Generic;
using System.IO;

namespace Interface
{
    public static class RtmpProgressProvider
    {
        private static Dictionary<int, double> stream2progress = new Dictionary<int, double>();

        public static void SetProgress(Stream stream, double progress)
        {
        	int streamHashCode = stream.GetHashCode();
            if (!stream2progress.ContainsKey(streamHashCode))
            {
                stream2progress[streamHashCode] = 0;
            }
            stream2progress[streamHashCode] = progress;
        }

        public static double GetProgress(Stream stream)
        {
            double progress = 0;
            int streamHashCode = stream.GetHashCode();
            if (stream2progress.ContainsKey(streamHashCode))
            {
                progress = stream2progress[streamHashCode];
            }
            return progress;
        }
    }
}
