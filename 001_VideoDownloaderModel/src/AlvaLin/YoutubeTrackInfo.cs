using System;
using System.Collections.Generic;

namespace AlvaLin
{
    /// <summary>
    /// A video whose links hold the video tracks only; its audio tracks are separate links
    /// </summary>
    [Serializable]
    public class YoutubeTrackInfo : SingleVideoInfo
    {
        private readonly List<QualityInfo> _audioLinks = new List<QualityInfo>();

        public List<QualityInfo> AudioLinks
        {
            get { return _audioLinks; }
        }

        public override void Visit(IInfoVisitor visitor)
        {
            var selectionResultCreator = visitor as VideoDownloader.Model.SelectionResultCreator;
            if (selectionResultCreator != null)
                selectionResultCreator.Visit(this);
            else
                visitor.Visit(this);
        }
    }
}
