using System;

namespace AlvaLin
{
    /// <summary>
    /// A video-only link whose sound comes from a separate audio link
    /// </summary>
    [Serializable]
    public class YouTubeQualityInfo : QualityInfo
    {
        public YouTubeQualityInfo(string url) : base(url)
        {
        }

        public YouTubeQualityInfo()
        {
        }

        /// <summary>
        /// The audio link this video is mixed with
        /// </summary>
        public QualityInfo AudioQualityInfo { get; set; }

        public override QualityInfo GetVideoAndAudioQuality(Func<double, long> audioSizeByBitrate)
        {
            if (AudioQualityInfo == null)
                return this;
            var result = (YouTubeQualityInfo)MemberwiseClone();
            result.m_audio = AudioQualityInfo.m_audio;
            result.m_size += AudioQualityInfo.m_size > 0 ? AudioQualityInfo.m_size : audioSizeByBitrate(AudioQualityInfo.m_audio.Bitrate);
            return result;
        }

        public override void Visit(IQualityInfoVisitor visitor)
        {
            visitor.Visit(this);
        }
    }
}
