/*
 * Classifies a VideoSize under a named standard height. GetStandartHeight snaps the
 * width-to-height ratio to the nearest of three reference aspects. It then rebuilds a width from
 * the real height times that reference ratio, and looks that width up in the threshold table for
 * the chosen aspect.
 */
using VideoDownloader.Model;
using VideoDownloader.Model.Enums;

namespace VideoDownloader.Model.Utils
{
	public static class AspectUtils
	{
		private static VideoAspect GetAspect(int width, int height)
		{
			// The double cast avoids integer division. A height of 0 gives infinity or NaN, every
			// comparison below is false, and Standart is returned.
			var videoAspect = (double)width / height;
			var standartAspectDiff = System.Math.Abs(videoAspect - GetAspectValue(VideoAspect.Standart));
			var wideScreenAspectDiff = System.Math.Abs(videoAspect - GetAspectValue(VideoAspect.WideScreen));
			var movieAspectDiff = System.Math.Abs(videoAspect - GetAspectValue(VideoAspect.Movie));
			var minimumDiff = standartAspectDiff;
			var nearestAspect = VideoAspect.Standart;
			if (wideScreenAspectDiff < minimumDiff)
			{
				minimumDiff = wideScreenAspectDiff;
				nearestAspect = VideoAspect.WideScreen;
			}

			// Strict comparisons keep the earlier aspect on a tie. For 1920x800 the ratio is 2.4,
			// giving differences of about 1.07, 0.62 and 0.04, so Movie wins.
			if (movieAspectDiff < minimumDiff)
				nearestAspect = VideoAspect.Movie;

			return nearestAspect;
		}

		private static double GetAspectValue(this VideoAspect aspect)
		{
			switch (aspect)
			{
				case VideoAspect.Standart:
					return 4.0 / 3.0;
				case VideoAspect.WideScreen:
					return 16.0 / 9.0;
				case VideoAspect.Movie:
					return 2.36;
				// Unknown aspect values map to 0.
				default:
					return 0;
			}
		}

		/// <summary>
		/// The thresholds apply to the width rebuilt from height and aspect, not to the height.
		/// </summary>
		private static VideoHeight GetHeightNameForMovieAspect(int width)
		{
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
			return VideoHeight._4K;
		}

		private static VideoHeight GetHeightNameForStandartAspect(int width)
		{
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
			return VideoHeight._4K;
		}

		private static VideoHeight GetHeightNameForWideScreenAspect(int width)
		{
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
			return VideoHeight._4K;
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
			
			// Only reached for aspect values outside the three handled cases.
			return VideoHeight._180p;
		}

		public static VideoHeight GetStandartHeight(this VideoSize videoSize)
		{
			var aspect = GetAspect(videoSize.Width, videoSize.Height);
			// For 1920x800, 800 * 2.36 gives about 1888 after truncation. That lies between 1710
			// and 2560 in the Movie table, so the result is _1080p.
			var width = GetWidthByAspect(videoSize.Height, aspect);
			return GetNearestStandartHeight(width, aspect);
		}

		private static int GetWidthByAspect(int height, VideoAspect aspect)
		{
			return (int)(height * GetAspectValue(aspect));
		}
	}
}
