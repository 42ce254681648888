using System.Collections.Generic;

namespace AlvaLin
{
    using ArrayListSingleVideo = System.Collections.Generic.List<SingleVideoInfo>;

    /// <summary>
    /// "Data container class for a franchised movie or a television episode."
    /// </summary>
    public class FullEpisodeInfo : AbstractInfo
    {
        public ArrayListSingleVideo m_videoInfo = new ArrayListSingleVideo();

        public override void Visit(IInfoVisitor visitor)
        {
            visitor.Visit(this);
        }
    }
}
