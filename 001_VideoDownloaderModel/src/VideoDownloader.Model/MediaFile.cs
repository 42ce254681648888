using System;
using AlvaLin;
using VideoDownloader.Model.Parsing;

namespace VideoDownloader.Model
{
    /// <summary>
    /// A parsed page: its video info, the duration and the separate audio link, if any
    /// </summary>
    public class MediaFile
    {
        public MediaFile(AbstractInfo videoInfo, TimeSpan duration, Link audioLink)
        {
            VideoInfo = videoInfo;
            Duration = duration;
            AudioLink = audioLink;
        }

        public AbstractInfo VideoInfo { get; private set; }

        public TimeSpan Duration { get; private set; }

        public Link AudioLink { get; private set; }
    }
}
