using System.Collections.Generic;

namespace AlvaLin
{
    /// <summary>
    /// Class contains information about user playlist
    /// </summary>
    public class ListListVideoInfo : AbstractInfo
    {
        public List<ListVideoInfo> m_listInfo = new List<ListVideoInfo>();
    }
}
