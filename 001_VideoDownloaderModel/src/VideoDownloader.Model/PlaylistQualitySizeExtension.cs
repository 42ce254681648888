/*
 * Maps each playlist quality to its target frame size, for the nearest-size search in
 * PlaylistQualitySelector.
 */
using System;

namespace VideoDownloader.Model {
    public static class PlaylistQualitySizeExtension {        
        public static VideoSize GetVideoSize( this PlaylistQuality quality)
        {
            switch (quality) {
                case PlaylistQuality.FullHDQuality:
                    return new VideoSize(1920, 1080);
                case PlaylistQuality.HDQuality:
                    // HD targets a width of 1024 here, and the distance search measures from this
                    // size.
                    return new VideoSize(1024, 720);
                case PlaylistQuality.DVDQuality:
                    return new VideoSize(800, 480);
                case PlaylistQuality.TVQuality:
                    return new VideoSize(640, 360);
                case PlaylistQuality.MobileQuality:
                    return new VideoSize(320, 240);
                default:
                    // AudioOnly and any other unlisted value throw here. PlaylistQualitySelector
                    // returns before this call for AudioOnly.
                    throw new ArgumentException();
            }
        }
    }
}
