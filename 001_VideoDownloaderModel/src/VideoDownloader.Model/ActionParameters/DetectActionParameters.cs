/*
 * Carries the inputs for a Detect action: the video, the culture, the requested playlist quality
 * and whether a sniffer is used. ResultFilename is never set here, so it stays null.
 */
using System.Collections.Generic;
using System.Globalization;
using AlvaLin;
using VideoDownloader.Model.Parsing;

namespace VideoDownloader.Model.ActionParameters
{
    public class DetectActionParameters : DefaultActionParameters
    {
        public DetectActionParameters(SingleVideoInfo videoInfo, CultureInfo cultureInfo, PlaylistQuality playlistQuality, bool useSniffer = false)
        {
            VideoInfo = videoInfo;
            Culture = cultureInfo;
            UseSniffer = useSniffer;
            SelectedQuality = playlistQuality;
            // Accounts come from the CoreSettings singleton at construction time rather than from
            // the caller.
            Accounts = CoreSettings.Instance.Accounts;
        }

        public SingleVideoInfo VideoInfo { get; set; }

        public CultureInfo Culture { get; set; }

        public bool UseSniffer { get; private set; }

        public IList<Account> Accounts { get; private set; }

        public PlaylistQuality SelectedQuality {get;private set;}
    }
}
