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
            stream2progress[stream.GetHashCode()] = progress;
        }

        public static double GetProgress(Stream stream)
        {
            double res = 0;
            int streamHashCode = stream.GetHashCode();
            if (stream2progress.ContainsKey(streamHashCode))
            {
                res  = stream2progress[streamHashCode];
            }
            return res;
        }
    }
}
