// Stand-in for the maker's native media engine (FMMediaFormatsLib): the format and codec objects that the
// converter reads and writes. They hold plain values; the conversion itself is handed to ffmpeg by VideoConverter.
using System.Collections.Generic;
using AlvaLin;

namespace FMMediaFormatsLib
{
    public interface IFormatCodecBase
    {
        int CodecID { get; }
        int CodecTag { get; }
        int IsUseExtraData { get; }
        int Type { get; }
    }

    public struct FrameRateStruct
    {
        public int TimeNum;
        public int TimeDen;

        /// <summary>Frames per second: TimeDen / TimeNum (a time base of 1/25 gives 25)</summary>
        public double Quotient
        {
            get { return TimeNum == 0 ? 0d : (double)TimeDen / TimeNum; }
        }
    }

    public class FormatFile
    {
        /// <summary>Container name as ffmpeg knows it (mp4, avi, mp3, ...)</summary>
        public string FormatBSTR { get; set; }
        public string Album { get; set; }
        public string Artist { get; set; }
        public string Author { get; set; }
        public string Comment { get; set; }
        public string Title { get; set; }
        public string Track { get; set; }
        public string Year { get; set; }
    }

    public class FormatCodecVideo : IFormatCodecVideo
    {
        private readonly Dictionary<int, string> _options = new Dictionary<int, string>();

        public string CodecBSTR { get; set; }
        public int Bitrate { get; set; }
        public string this[int iIndex]
        {
            get { string value; return _options.TryGetValue(iIndex, out value) ? value : null; }
            set { _options[iIndex] = value; }
        }
        public int Width { get; set; }
        public int Height { get; set; }
        public double FrameRate { get; set; }
        public int AspectX { get; set; }
        public int AspectY { get; set; }
        public int FrameAspectX { get; set; }
        public int FrameAspectY { get; set; }
        public FM_PixelFormat PixelFormat { get; set; }
        public int TimeBaseNum { get; set; }
        public int TimeBaseDen { get; set; }
        public int PassCount { get; set; }
        public int CodecID { get; set; }
        public int CodecTag { get; set; }
        public int IsUseExtraData { get; set; }
        public int Type { get; set; }

        public void InitBySampleAspect(int newWidth, int newHeight, int newSampleAspectX, int newSampleAspectY)
        {
            Width = newWidth;
            Height = newHeight;
            AspectX = newSampleAspectX;
            AspectY = newSampleAspectY;
        }
    }

    public class FormatCodecAudio : IFormatCodecBase
    {
        public string CodecBSTR { get; set; }
        public CodecID AVCodecID { get; set; }
        public FM_SampleFormat SampleFormat { get; set; }
        public int Bitrate { get; set; }
        public int ChannelLayout { get; set; }
        public int Channels { get; set; }
        public int FrameSize { get; set; }
        public int SampleRate { get; set; }
        public string Language { get; set; }
        public int CodecID { get { return (int)AVCodecID; } }
        public int CodecTag { get; set; }
        public int IsUseExtraData { get; set; }
        public int Type { get; set; }
    }
}
