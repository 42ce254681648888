using System;

namespace AlvaLin
{
    /// <summary>
    /// Abstract base class for video, playlist and user channel info
    /// </summary>
    [Serializable]
    public abstract class AbstractInfo
    {
        /// <summary>
        /// Page url
        /// </summary>
        public string m_url;

        /// <summary>
        /// Redirect url
        /// </summary>
        public string m_redirectUrl;

        /// <summary>
        /// Id of the site
        /// </summary>
        public SiteID m_siteID;

        /// <summary>
        /// Gets title
        /// </summary>
        public string m_title;

        /// <summary>
        /// Gets thumbnail
        /// </summary>
        public string m_thumbnail;

        public abstract void Visit(IInfoVisitor visitor);

    }
}
