/*
 * Holds video stream parameters, either left at defaults or copied from a FMMediaFormatsLib
 * FormatCodecVideo by the second constructor; QualityInfo creates a default one for each instance.
 */
using System;
using FMMediaFormatsLib;

namespace AlvaLin
{
    /// <summary>
    /// Contains codec information and stream info for specific format codec
    /// </summary>
    public sealed class FormatCodecVideoAdapter
    {
        /// <summary>
        /// Defaults after the parameterless constructor: aspect values 0, FrameRate 1, PixelFormat
        /// NONE; the other numbers stay 0 and CodecBSTR null.
        /// </summary>
        public int AspectX = 0;
        public int AspectY = 0;
        public int Bitrate;
        public string CodecBSTR;
        public CodecID CodecID;
        public int CodecTag;
        public int FrameAspectX = 0;
        public int FrameAspectY = 0;
        public double FrameRate = 1;
        public int Height;
        public int IsUseExtraData = 0;
        public PixelFormat PixelFormat = PixelFormat.FM_PIX_FMT_NONE;
        public int PassCount;
        public int TimeBaseDen;
        public int TimeBaseNum;
        public int Type = 0;
        public int Width;

        public FormatCodecVideoAdapter()
        {
        }
        public FormatCodecVideoAdapter(FormatCodecVideo FMVideo)
        {
            // Every field is overwritten from FMVideo here, including those with initializers
            // above.
            AspectX = FMVideo.AspectX;
            AspectY = FMVideo.AspectY;
            Bitrate = FMVideo.Bitrate;
            CodecBSTR = FMVideo.CodecBSTR;
            this.CodecID = (CodecID)FMVideo.CodecID;
            CodecTag = FMVideo.CodecTag;
            FrameAspectX = FMVideo.FrameAspectX;
            FrameAspectY = FMVideo.FrameAspectY;
            FrameRate = FMVideo.FrameRate;
            Height = FMVideo.Height;
            IsUseExtraData = FMVideo.IsUseExtraData;
            PassCount = FMVideo.PassCount;
            // CodecID and PixelFormat are cast by numeric value, so both enums must keep the
            // library's numbering.
            this.PixelFormat = (PixelFormat) FMVideo.PixelFormat;
            TimeBaseDen = FMVideo.TimeBaseDen;
            TimeBaseNum = FMVideo.TimeBaseNum;
            Type = FMVideo.Type;
            Width = FMVideo.Width;
        }
    }
}
