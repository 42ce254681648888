using System.Collections.Generic;

namespace AlvaLin
{
    /// <summary>
    /// Class contains information about user playlist
    /// </summary>
    public class ListListVideoInfo : AbstractInfo
    {
        public List<ListVideoInfo> m_listInfo = new List<ListVideoInfo>();

        public override void Visit(IInfoVisitor visitor)
        {
            visitor.Visit(this);
        }
    }
}
