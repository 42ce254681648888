/*
 * Singleton whose Quality property builds an IStatisticsSender through StatisticsSenderCreator
 * from a config name, a config file and a script name.
 */
using System.IO;
using VideoDownloader.Common.Statistics;

namespace VideoDownloader.Model.Statistics
{
    public class StatisticsSenders
    {
        public static StatisticsSenders Instance
        {
            get { return _instance; }
        }

        static readonly StatisticsSenders _instance = new StatisticsSenders();

        StatisticsSenders() { }

        /// <summary>
        /// Calls Create on every get; the resulting sender is not stored here.
        /// </summary>
        public IStatisticsSender Quality
        {
            get
            {
                return StatisticsSenderCreator.Create("qualityStatisticsConfig",
                    "quality_statistics.config", "quality_selection.php");
            }
        }
    }
}
