/*
 * Maps an audio codec ID to the AudioFormat enum: both AMR codec IDs give AMR, and MP3 gives MP3.
 */
namespace VideoDownloader.Model.Enums
{
    using AlvaLin;

    public static class AudioFormatExtensions
    {
        public static AudioFormat ToAudioFormat(this CodecID codecID)
        {
            switch (codecID)
            {
                // AMR
                case CodecID.CODEC_ID_AMR_NB:
                case CodecID.CODEC_ID_AMR_WB:
                    return AudioFormat.AMR;
                // MP3
                case CodecID.CODEC_ID_MP3:
                    return AudioFormat.MP3;
                // AAC
                case CodecID.CODEC_ID_AAC:
                // AAC and every unlisted codec ID fall through to AAC.
                default:
                    return AudioFormat.AAC;
            }
        }
    }
}
