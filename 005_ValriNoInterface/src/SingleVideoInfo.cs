using System;
using System.Collections.Generic;

namespace AlvaLin
{
    /// <summary>
    /// Incapsulates downloadable media info
    /// </summary>
    [Serializable]
    public class SingleVideoInfo : AbstractInfo
    {
        private List<QualityInfo> m_videoLink = new List<QualityInfo>();

        /// <summary>
        /// Duration
        /// </summary>
        public long m_duration;

        public bool canUseFFMpegDetect = true;

        /// <summary>
        /// Gets VideoLink
        /// </summary>
        public List<QualityInfo> VideoLink
        {
            get { return m_videoLink; }
        }

        /// <summary>
        /// Separate audio link of the video, if the site gives one
        /// </summary>
        public QualityInfo AudioLink { get; set; }

        public override void Visit(IInfoVisitor visitor)
        {
            visitor.Visit(this);
        }

        public void AddVideoLinkInfo(QualityInfo info)
        {
            info.m_pageUrl = m_url;
            info.m_siteID = m_siteID;
            m_videoLink.Add(info);
        }
    }
}
