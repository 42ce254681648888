/*
 * Maps a video's pixel size to a standard height label. GetStandartHeight first picks whichever of
 * three fixed ratios (4:3, 16:9, 2.36) lies closest to width divided by height. It then rebuilds a
 * width from the real height at that ratio and passes it to the threshold table for that ratio.
 * The real width only affects which ratio is chosen; the label itself comes from the height.
 */
using VideoDownloader.Model.Enums;

namespace VideoDownloader.Model.Conversion
{
    public static class AspectUtils
    {       

        /// <summary>
        /// Example: 1920x800 gives a ratio of 2.4, nearest to Movie (deltas about 1.07, 0.62 and
        /// 0.04); the width becomes (int)(800 * 2.36) = 1888, which is above 1710 but below 2560,
        /// so the result is _1080p. A 640x480 video gives Standart, a width of 640 and _480p.
        /// </summary>
        public static VideoHeight GetStandartHeight(this VideoSize videoSize)
        {
            VideoAspect aspect = GetAspect(videoSize.Width, videoSize.Height);
            return GetNearestStandartHeight(GetWidthByAspect(videoSize.Height, aspect), aspect);
        }

        private static VideoHeight GetNearestStandartHeight(int width, VideoAspect aspect)
        {
            switch (aspect)
            {
                case VideoAspect.Standart:
                    return GetHeightNameForStandartAspect(width);
                case VideoAspect.WideScreen:
                    return GetHeightNameForWideScreenAspect(width);
                case VideoAspect.Movie:
                    return GetHeightNameForMovieAspect(width);
            }
            // GetAspect only ever returns one of the three handled values, so this fallback is not
            // reached through GetStandartHeight.
            return VideoHeight._180p;
        }

        /// <summary>
        /// Comparisons are strict, so on a tie the earlier candidate wins: Standart over WideScreen
        /// over Movie. A zero height makes the ratio infinite or NaN; every delta then fails the
        /// comparison and Standart is returned, after which the rebuilt width is 0 and the label is
        /// _144p.
        /// </summary>
        private static VideoAspect GetAspect(int width, int height)
        {
            double aspect = (double)width / height;

            double standartDelta = System.Math.Abs(aspect - GetAspectValue(VideoAspect.Standart));
            double wideScreenDelta = System.Math.Abs(aspect - GetAspectValue(VideoAspect.WideScreen));
            double movieDelta = System.Math.Abs(aspect - GetAspectValue(VideoAspect.Movie));

            double minDelta = standartDelta;
            VideoAspect nearestAspect = VideoAspect.Standart;
            if (wideScreenDelta < minDelta)
            {
                minDelta = wideScreenDelta;
                nearestAspect = VideoAspect.WideScreen;
            }
            if (movieDelta < minDelta)
            {
                nearestAspect = VideoAspect.Movie;
            }
            return nearestAspect;
        }

        /// <summary>
        /// The cast truncates toward zero, so any fractional part of the product is dropped before
        /// the threshold lookup.
        /// </summary>
        private static int GetWidthByAspect(int height, VideoAspect aspect)
        {
            return (int)(height * GetAspectValue(aspect));
        }

        /// <summary>
        /// Bounds up to _720p are inclusive while the _1080p and _1440p bounds are exclusive, so a
        /// width of exactly 1450 maps to _1440p, not _1080p; the other two tables follow the same
        /// pattern.
        /// </summary>
        private static VideoHeight GetHeightNameForStandartAspect(int width)
        {
            if (width <= 192)
                return VideoHeight._144p;
            if (width <= 250)
                return VideoHeight._180p;
            if (width <= 330)
                return VideoHeight._240p;
            if (width <= 490)
                return VideoHeight._360p;
            if (width <= 650)
                return VideoHeight._480p;
            if (width <= 970)
                return VideoHeight._720p;
            if (width < 1450)
                return VideoHeight._1080p;
            if (width < 1930)
                return VideoHeight._1440p;
            return VideoHeight._4K;
        }

        private static VideoHeight GetHeightNameForWideScreenAspect(int width)
        {
            if (width <= 266)
                return VideoHeight._144p;
            if (width <= 330)
                return VideoHeight._180p;
            if (width <= 437)
                return VideoHeight._240p;
            if (width <= 650)
                return VideoHeight._360p;
            if (width <= 863)
                return VideoHeight._480p;
            if (width <= 1290)
                return VideoHeight._720p;
            if (width < 1930)
                return VideoHeight._1080p;
            if (width < 2570)
                return VideoHeight._1440p;
            return VideoHeight._4K;
        }

        private static VideoHeight GetHeightNameForMovieAspect(int width)
        {
            if (width <= 350)
                return VideoHeight._144p;
            if (width <= 435)
                return VideoHeight._180p;
            if (width <= 577)
                return VideoHeight._240p;
            if (width <= 860)
                return VideoHeight._360p;
            if (width <= 1143)
                return VideoHeight._480p;
            if (width <= 1710)
                return VideoHeight._720p;
            if (width < 2560)
                return VideoHeight._1080p;
            if (width < 3410)
                return VideoHeight._1440p;
            return VideoHeight._4K;
        }

        private static double GetAspectValue(this VideoAspect aspect)
        {
            switch (aspect)
            {
                case VideoAspect.Standart:
                    return (double)4 / 3;
                case VideoAspect.WideScreen:
                    return (double)16 / 9;
                case VideoAspect.Movie:
                    return 2.36;
                default:
                    return 0.0;

            }
        }

    }
}
