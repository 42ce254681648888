/*
 * Holds plain analytics values for a playlist task and for a single video task.
 */
using System;

namespace VideoDownloader.Model.TaskParameter
{
    public class PlaylistTaskAnalyticInfo
    {
        public int VideoCount { get; set; }
        public TimeSpan Duration { get; set; }
        /// <summary>
        /// Stored as a double, whereas the single-video Size is a long.
        /// </summary>
        public double Size { get; set; }
    }
    public class VideoTaskAnalyticInfo
    {
        public TimeSpan Duration { get; set; }
        public long Size { get; set; }
        public string OutputFormat { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
    }
}
