/*
 * Estimates the download size of a quality option for a given duration. The default path prefers
 * the stored size and falls back to the combined video and audio bitrates. The online-extraction
 * path counts audio only. Null or incomplete input gives 0.
 */
using System;
using AlvaLin;

namespace VideoDownloader.Model
{
    public static class QualityInfoExtensions
    {
        public static double GetFileSize(this QualityInfo info, TimeSpan duration, bool useOnlineExtraction = false)
        {
            if (!useOnlineExtraction)
            {
                return GetTotalFileSize(info, duration);
            }

            return GetOnlineExtractionFileSize(info, duration);
            
        }

        private static double GetTotalFileSize(QualityInfo info, TimeSpan duration)
        {
            if (info == null)
            {
                return 0;
            }

            // A non-zero m_size takes precedence over the bitrates and is divided by 1024 before
            // it is returned.
            if (info.m_size != 0)
            {
                return info.m_size / 1024d;
            }

            // For example, video at 1000 plus audio at 128 kbps over 60 s gives 1128 × 60 / 8192 ≈
            // 8.26.
            if (info.m_video == null || info.m_audio == null)
            {
                return 0;
            }

            // video bitrate (kbps) * duration (seconds) / 8 / 1024 = size of video (Mbytes)
            return (info.m_video.Bitrate + info.m_audio.Bitrate) * duration.TotalSeconds / 8192;
        }

        private static double GetOnlineExtractionFileSize(QualityInfo info, TimeSpan duration)
        {
            if (info == null)
            {
                return 0;
            }

            if (info.m_audio == null)
            {
                return 0;
            }

            // Video is ignored here, so 128 kbps over 300 s gives 128 × 300 / 8192 ≈ 4.69.
            return info.m_audio.Bitrate * duration.TotalSeconds / 8192;

        }

    }
}
