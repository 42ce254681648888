/*
 * Holds a video's frame size, fixed at construction, and its area in pixels.
 */
using System;

namespace VideoDownloader.Model
{
    /// <summary>
    /// Frame size of a video
    /// </summary>
    [Serializable]
    public class VideoSize
    {
        public VideoSize(int width, int height)
        {
            Width = width;
            Height = height;
        }

        public int Width { get; private set; }

        public int Height { get; private set; }

        public double Area
        {
            // The cast to double before multiplying keeps large sizes from overflowing int; 1920
            // by 1080 gives 2073600.
            get { return (double)Width * Height; }
        }
    }
}
