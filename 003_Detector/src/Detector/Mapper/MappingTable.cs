/*
 * Holds fixed audio and video parameter tables, keyed first by site and then by quality id. The
 * static constructor builds them once, before any member is first used. AutoDetectHelper reads the
 * YouTube tables to fill each link's m_audio and m_video when a video is detected in auto mode.
 * Each entry comes from a factory that returns null instead of throwing, so a failed construction
 * leaves a null value in the table. Both tables hold a YouTube dictionary and a VKontakte
 * dictionary.
 */
using System.Collections.Generic;
using AlvaLin;

namespace ValriNo
{
    internal static class MappingTable
    {
        /// <summary>
        /// Any exception thrown here, such as a duplicate key in a dictionary initializer, surfaces
        /// as TypeInitializationException on every later access to the class.
        /// </summary>
        static MappingTable()
        {
            AssignAudioParam();
            AssignVideoParam();
        }

        /// <summary>
        /// Because of the null return on failure, a table lookup can hand callers a null adapter
        /// rather than an exception.
        /// </summary>
        private static FormatCodecVideoAdapter InitFormatCodecVideo(CodecID codecID, int bitrate, int width, int height)
        {
            try
            {
                FormatCodecVideoAdapter retVal = new FormatCodecVideoAdapter()
                {
                    Bitrate = bitrate,
                    CodecID = codecID,
                    Width = width,
                    Height = height,
                };
                return retVal;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Follows the same null-on-failure rule as the video factory. The arguments map in order
        /// to codec, bitrate, sample rate and channel count.
        /// </summary>
        private static FormatCodecAudioAdapter InitFormatCodecAudio(CodecID codecID, int bitrate, int samplerate, int channel)
        {
            try
            {
                FormatCodecAudioAdapter retVal = new FormatCodecAudioAdapter()
                {
                    Bitrate = bitrate,
                    CodecID = codecID,
                    SampleRate = samplerate,
                    Channels = channel,
                };
                return retVal;
            }
            catch
            {
                return null;
            }
        }

        private static void AssignVideoParam()
        {
            // Each site dictionary may be added only once, because Dictionary.Add throws on a
            // repeated SiteID.
            Video = new Dictionary<SiteID, Dictionary<QualityID, FormatCodecVideoAdapter>>();

            // Keys must be unique within one initializer. Each row gives the quality id, then
            // codec, bitrate, width and height, in the factory's argument order.
            Dictionary<QualityID, FormatCodecVideoAdapter> YouTube = new Dictionary<QualityID, FormatCodecVideoAdapter>
            {
                { QualityID.YouTube_180_128K_AACLC, InitFormatCodecVideo(CodecID.AVC, 262144, 426, 240)},
                { QualityID.YouTube_360_128K_AACLC, InitFormatCodecVideo(CodecID.H264, 524288, 640, 360)},
                { QualityID.YouTube_480_192K_AACLC6, InitFormatCodecVideo(CodecID.H264, 1048576, 848, 480)},
                { QualityID.YouTube_360_128K_AACLC6, InitFormatCodecVideo(CodecID.H264, 524288, 480, 270)},
                { QualityID.YouTube_720_192K_AACLC6, InitFormatCodecVideo(CodecID.H264, 2097152, 1280, 720)},
                { QualityID.YouTube_1080_192K_AACLC6, InitFormatCodecVideo(CodecID.H264, 5242880, 1920, 1080)},
                { QualityID.YouTube_3072_128K_MP3_6, InitFormatCodecVideo(CodecID.H264, 15728640, 4096, 3072)},
                { QualityID.YouTube_144_24K_AACHE, InitFormatCodecVideo(CodecID.H264, 104448, 176, 144)},
                { QualityID.YouTube_144_128K_AACLC, InitFormatCodecVideo(CodecID.FLV1, 262144, 176, 144)},
                { QualityID.YouTube_240_192K_AACLC, InitFormatCodecVideo(CodecID.FLV1, 419840, 320, 240)},
            };

            Video.Add(SiteID.YouTube, YouTube);

            Dictionary<QualityID, FormatCodecVideoAdapter> VKontakte = new Dictionary<QualityID, FormatCodecVideoAdapter>
            {
                { QualityID.VKontakte_240_64k_MP3, InitFormatCodecVideo(CodecID.DIVX, 512000, 320, 240) },
            };

            Video.Add(SiteID.VKontakte, VKontakte);
        }

        private static void AssignAudioParam()
        {
            Audio = new Dictionary<SiteID, Dictionary<QualityID, FormatCodecAudioAdapter>>();
            // Both tables list the same ten YouTube quality ids and the same single VKontakte id.
            // A lookup that succeeds in one table therefore also succeeds in the other.
            Dictionary<QualityID, FormatCodecAudioAdapter> YouTube = new Dictionary<QualityID, FormatCodecAudioAdapter>
            {
                { QualityID.YouTube_180_128K_AACLC, InitFormatCodecAudio(CodecID.AAC, 50000, 22050, 2 ) },
                { QualityID.YouTube_360_128K_AACLC, InitFormatCodecAudio(CodecID.AACLC, 115000, 44100, 2 ) },
                { QualityID.YouTube_480_192K_AACLC6, InitFormatCodecAudio(CodecID.AACLC, 115000, 44100, 2 ) },
                { QualityID.YouTube_360_128K_AACLC6, InitFormatCodecAudio(CodecID.AACLC, 115000, 44100, 2 ) },
                { QualityID.YouTube_720_192K_AACLC6, InitFormatCodecAudio(CodecID.AACLC, 115000, 44100, 2 ) },
                { QualityID.YouTube_1080_192K_AACLC6, InitFormatCodecAudio(CodecID.AACLC, 115000, 44100, 2 ) },
                { QualityID.YouTube_3072_128K_MP3_6, InitFormatCodecAudio(CodecID.AACLC, 115000, 48000, 2 ) },
                { QualityID.YouTube_144_24K_AACHE, InitFormatCodecAudio(CodecID.AMRNB, 12000, 44100, 1 ) },
                { QualityID.YouTube_144_128K_AACLC, InitFormatCodecAudio(CodecID.AACLC, 30000, 44100, 1 ) },
                { QualityID.YouTube_240_192K_AACLC, InitFormatCodecAudio(CodecID.AACLC, 50000, 44100, 1 ) },
            };

            Audio.Add(SiteID.YouTube, YouTube);

            Dictionary<QualityID, FormatCodecAudioAdapter> VKontakte = new Dictionary<QualityID, FormatCodecAudioAdapter>
            {
                { QualityID.VKontakte_240_64k_MP3, InitFormatCodecAudio(CodecID.AACLC, 64000, 44100, 2 ) },
            };

            Audio.Add(SiteID.VKontakte, VKontakte);
        }

        /// <summary>
        /// Readers look up two levels, site then quality id. An absent key at either level throws
        /// KeyNotFoundException.
        /// </summary>
        internal static Dictionary<SiteID, Dictionary<QualityID, FormatCodecAudioAdapter>> Audio;
        internal static Dictionary<SiteID, Dictionary<QualityID, FormatCodecVideoAdapter>> Video;

    }
}
