using System.Collections.Generic;

namespace AlvaLin
{
    /// <summary>
    /// Container class for the playlist of youtube, facebook, vimeo. 
    /// This playlist represents the information about the videos such as Video Name, Id, Video object et al.
    /// </summary>
    public class ListVideoInfo : AbstractInfo
    {
        public List<SingleVideoInfo> m_videoInfo = new List<SingleVideoInfo>();

        public override void Visit(IInfoVisitor visitor)
        {
            visitor.Visit(this);
        }
    }
}
