/*
 * Holds audio stream parameters, either left at defaults or copied field by field from a
 * FMMediaFormatsLib FormatCodecAudio by the second constructor.
 */
using System;
using FMMediaFormatsLib;

namespace AlvaLin
{
    public sealed class FormatCodecAudioAdapter
    {
        public int Bitrate;
        public int ChannelLayout;
        public int Channels;
        public string CodecBSTR;
        public CodecID CodecID;
        public int CodecTag;
        public int FrameSize;
        public int IsUseExtraData;
        public string Language;
        /// <summary>
        /// Stays FM_SAMPLE_FMT_NONE when the parameterless constructor is used.
        /// </summary>
        public SampleFormat SampleFormat = SampleFormat.FM_SAMPLE_FMT_NONE;
        public int SampleRate;
        public int Type;

    public FormatCodecAudioAdapter()
        {
        }

        public FormatCodecAudioAdapter(FormatCodecAudio FMAudio)
        {
            Bitrate = FMAudio.Bitrate;
            ChannelLayout = FMAudio.ChannelLayout;
            Channels = FMAudio.Channels;
            CodecBSTR = FMAudio.CodecBSTR;
            // CodecID and SampleFormat are cast by numeric value, so this program's enums must
            // keep the library's numbering for the mapping to stay right.
            this.CodecID = (CodecID)FMAudio.CodecID;
            CodecTag = FMAudio.CodecTag;
            FrameSize = FMAudio.FrameSize;
            IsUseExtraData = FMAudio.IsUseExtraData;
            Language = FMAudio.Language;
            this.SampleFormat = (SampleFormat)FMAudio.SampleFormat;
            SampleRate = FMAudio.SampleRate;
            Type = FMAudio.Type;

        }
    }
}
