using System;
using System.Collections.Generic;
using GlobalSettings;
using System.Net;

namespace AlvaLin
{
    /// <summary>
    /// Container class that incapsulates the media quality info such as url, size, bitrate, et.
    /// </summary>
    [Serializable]
    public class QualityInfo
    {
        public FormatCodecAudioAdapter m_audio = new FormatCodecAudioAdapter();

        public FormatCodecVideoAdapter m_video = new FormatCodecVideoAdapter();

        /// <summary>
        /// Video or Audio url.
        /// Identifies which media exctly this QualityInfo belongs to.
        /// Default value = null
        /// </summary>
        public string m_url;

        /// <summary>
        /// Url to the webpage where this video is posted on
        /// Default value = null
        /// </summary>
        public string m_pageUrl; //url to the webpage where this video is posted on

        /// <summary>
        /// Identifies what sursecharing service this video belongs to (i,e, Youtube, Vimeo, or smth else).
        /// </summary>
        public SiteID m_siteID; //id of the site where the video is placed

        /// <summary>
        /// Media format. This is an incapsulated enum value such as FLV or AAC. The url constructor sets FLV.
        /// </summary>
        public FormatType m_formatType;

        public Protocol m_protocol;

        public QualityID m_qualityID; //high quality/low quality

        /// <summary>
        /// Approximated media size in bytes.
        /// Default value = 0.
        /// </summary>
        public long m_size; //in Bytes;

        public List<SerializeableCookie> m_cookie = new List<SerializeableCookie>();

        public RtmpConnectionInfo m_rtmpConnectionInfo;

        public bool m_useMultiThreadDownload = true;

        /// <summary>
        /// Constructor with video/audio stream link parameter. Other parameters initialize with their default values
        /// </summary>
        /// <param name="url">Video media link.</param>
        public QualityInfo(string url)
        {
            if (String.IsNullOrEmpty(url))
                throw new Exception("Url cannot be null!");
            m_url = url;
            m_formatType = FormatType.FLV;
            //filling cookie
            CookieCollection netCookieList = HttpGen.Instance().Cookie.GetCookies(new Uri(url));
            foreach (Cookie netCookie in netCookieList)
            {
                SerializeableCookie c = new SerializeableCookie();
                c.Name = netCookie.Name;
                c.Value = netCookie.Value;
                c.Domain = netCookie.Domain;
                c.Path = netCookie.Path;
                m_cookie.Add(c);
            }
        }
        /// <summary>
        /// Default constructor
        /// </summary>
        public QualityInfo()
        {
        }

        /// <summary>
        /// The quality plays on iPod / iPhone as it is (set by the parser)
        /// </summary>
        public bool IPodQuality;

        public virtual void Visit(IQualityInfoVisitor visitor)
        {
            visitor.Visit(this);
        }

        /// <summary>
        /// The quality as the user gets it, with its sound; a single link already holds both
        /// </summary>
        public virtual QualityInfo GetVideoAndAudioQuality(Func<double, long> audioSizeByBitrate)
        {
            return this;
        }
    }
}
