namespace AlvaLin
{
    /// <summary>
    /// Container class for youtube, facebook, vimeo user's profile.
    /// The <b>UserChannelInfo</b> contains <see cref="ListVideoInfo" /> class that incapsulate all the informations about a video. 
    /// The info such as title, url, site ID et al. (See the <see cref="ListVideoInfo" /> class reference).
    /// </summary>
    public class UserChannelInfo : AbstractInfo
    {
        public ListVideoInfo m_videoInfo = new ListVideoInfo();
        public ListVideoInfo m_favoritesInfo = new ListVideoInfo();
        public ListListVideoInfo m_listInfo = new ListListVideoInfo();

        public override void Visit(IInfoVisitor visitor)
        {
            visitor.Visit(this);
        }
    }
}
