/*
 * Orders download links best-first by standard video height and, within one height, by container
 * format. Heights are ranked through a fixed priority table and formats through a priority list
 * where earlier names win, and both are fed to OrderByDescending. The mixed sort puts one
 * preferred link per height at the front, skipping 1440p, and appends every other link after
 * those.
 */
using AlvaLin;
using System.Collections.Generic;
using System.Linq;
using VideoDownloader.Model.Conversion;
using VideoDownloader.Model.Enums;
using VideoDownloader.Model.Subtasks;

namespace VideoDownloader.Model.Parsing
{
    public class QualitiesSorter
    {
        /// <summary>
        /// Example: 1440p mp4, 1080p mp4, 1080p webm and 720p flv group as 1440[mp4], 1080[mp4,
        /// webm], 720[flv]. The heads minus 1440p give 1080p mp4 and 720p flv, and the remains
        /// 1440p mp4 and 1080p webm follow them.
        /// </summary>
        public static List<ILink> SortByResolutionAndFormat(IList<Link> unsortedList)
        {
            var byResolution = unsortedList
                .OrderByDescending(LinkStandartHeight, new StandartHeightComparer())
                .GroupBy(LinkStandartHeight,
                         GetOrderedByVideoFormatLinksWithSameHeight)
                .ToList();

            // Takes the head of each height group, which is already its best format, and drops a
            // 1440p head so that this height lands among the remains.
            var links = byResolution
                .Select(FirstLink)
                .Where(Except1440p)
                .ToList();

            // Every link not chosen as a head keeps its group order: heights descending, then
            // formats by priority.
            var remains = byResolution
                .SelectMany(group => group)
                .Except(links)
                .ToList();

            // Union also removes any link equal to one already listed.
            return links.Union(remains).ToList();
        }

        public static List<ILink> SortByResolution(IList<ILink> unsortedList)
        {
            return unsortedList
                .OrderByDescending(LinkStandartHeight, new StandartHeightComparer())
                .ToList();
        }

        private static VideoHeight LinkStandartHeight(ILink link)
        {
            return AspectUtils.GetStandartHeight(link.VideoSize);
        }

        private static ILink FirstLink(IEnumerable<ILink> links)
        {
            return links.First();
        }

        private static bool Except1440p(ILink link)
        {
            return (AspectUtils.GetStandartHeight(link.VideoSize) != VideoHeight._1440p);
        }

        private static bool HasSameHeight(ILink link, VideoHeight height)
        {
            return LinkStandartHeight(link) == height;
        }

        private static FormatType VideoFormat(ILink link)
        {
            return link.DownloadInfo.m_formatType;
        }

        /// <summary>
        /// The Where filter keeps the whole group, since GroupBy already put only links of this
        /// height in it. The ordering puts mp4 first and unlisted formats last.
        /// </summary>
        private static IEnumerable<ILink> GetOrderedByVideoFormatLinksWithSameHeight(VideoHeight height,
                                                                                     IEnumerable<ILink> links)
        {
            return links.Where(link => HasSameHeight(link, height)).OrderByDescending(VideoFormat,
                                                                                       WithPriorities(
                                                                                           "mp4",
                                                                                           "webm",
                                                                                           "3gp",
                                                                                           "flv",
                                                                                           "mkv"));
        }

        private static IComparer<FormatType> WithPriorities(params string[] formatPriorities)
        {
            return new FormatComparer(formatPriorities);
        }
    }

    class StandartHeightComparer : IComparer<VideoHeight>
    {
        /// <summary>
        /// A higher number means better. A height missing from the table makes Compare throw
        /// KeyNotFoundException.
        /// </summary>
        private static readonly IDictionary<VideoHeight, int> _priorities = new Dictionary<VideoHeight, int>
            {
                {VideoHeight._4K, 8},
                {VideoHeight._1440p, 7},
                {VideoHeight._1080p, 6},
                {VideoHeight._720p, 5},
                {VideoHeight._480p, 4},
                {VideoHeight._360p, 3},
                {VideoHeight._240p, 2},
                {VideoHeight._180p, 1},
                {VideoHeight._144p,0}
            };

        public int Compare(VideoHeight x, VideoHeight y)
        {
            return _priorities[x].CompareTo(_priorities[y]);
        }
    }

    class FormatComparer : IComparer<FormatType>
    {
        private readonly IList<string> _formatPriorities;

        public FormatComparer(IList<string> formatPriorities)
        {
            _formatPriorities = formatPriorities;
        }

        /// <summary>
        /// Formats are matched by their ToString text. An unlisted format is smaller than any
        /// listed one, two unlisted formats are equal, and otherwise a lower index is larger: mp4
        /// (0) against flv (3) gives 3 - 0 = 3, so mp4 comes first under OrderByDescending.
        /// </summary>
        public int Compare(FormatType x, FormatType y)
        {
            if (_formatPriorities.IndexOf(x.ToString()) == -1 &&
                _formatPriorities.IndexOf(y.ToString()) == -1)
                return 0;
            if (_formatPriorities.IndexOf(x.ToString()) == -1)
                return -1;
            if (_formatPriorities.IndexOf(y.ToString()) == -1)
                return 1;
            return _formatPriorities.IndexOf(y.ToString()) - _formatPriorities.IndexOf(x.ToString());
        }
    }
}
