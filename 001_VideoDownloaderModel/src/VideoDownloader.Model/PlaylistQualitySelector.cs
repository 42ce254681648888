/*
 * Picks the video link whose frame size is nearest to a playlist quality's target size, or returns
 * the audio link for AudioOnly.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using VideoDownloader.Model.Parsing;

namespace VideoDownloader.Model {
    public class PlaylistQualitySelector {
        public static ILink GetLinkByQuality(PlaylistQuality quality, IEnumerable<ILink> video, ILink audioLink ) {
            if (quality == PlaylistQuality.AudioOnly) {
                return audioLink;
            }

            // Throws ArgumentException for any quality GetVideoSize has no size for.
            var videoSize = quality.GetVideoSize();

            return video
                .Select(videoLink => new {
                    videoLink,
                    x = videoLink.VideoSize.Width - videoSize.Width
                })
                .Select(e => new {
                    e,
                    y = e.videoLink.VideoSize.Height - videoSize.Height
                })
                .OrderBy(e => Math.Sqrt(e.e.x * e.e.x + e.y * e.y))
                .ThenBy(e => PrioritizedMediaFormat(e.e.videoLink.DownloadInfo.m_formatType))
                .Select(e => e.e.videoLink)
                .First();
        }

        private static int PrioritizedMediaFormat(AlvaLin.FormatType format) {
            switch (format) {
                case AlvaLin.FormatType.FT_MP4Video: return 0;
                case AlvaLin.FormatType.FT_FLVVideo: return 1;
                default: return 2;
            }
        }
    }
}
