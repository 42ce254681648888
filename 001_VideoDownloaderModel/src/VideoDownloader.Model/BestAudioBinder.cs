using System;
using System.Linq;
using AlvaLin;

namespace VideoDownloader.Model
{
    /// <summary>
    /// Chooses the audio track that goes with a video track and binds it to the video
    /// </summary>
    public class BestAudioBinder
    {
        private readonly YoutubeTrackInfo _info;

        public BestAudioBinder(YoutubeTrackInfo info)
        {
            _info = info;
        }

        /// <summary>
        /// The audio track of the highest bitrate, preferring the video's container
        /// </summary>
        public QualityInfo GetAudioInfoByVideo(QualityInfo videoQualityInfo)
        {
            var audio = _info.AudioLinks
                .OrderByDescending(link => Convert.ToString(link.m_formatType) == Convert.ToString(videoQualityInfo.m_formatType))
                .ThenByDescending(link => link.m_audio.Bitrate)
                .ThenByDescending(link => link.m_size)
                .FirstOrDefault() ?? _info.AudioLink;
            var videoOnly = videoQualityInfo as YouTubeQualityInfo;
            if (videoOnly != null)
                videoOnly.AudioQualityInfo = audio;
            return audio;
        }
    }
}
