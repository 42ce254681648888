using System.Globalization;

namespace VideoDownloader.Common
{
    /// <summary>
    /// Settings of the application that the model reads
    /// </summary>
    public class ApplicationSettings
    {
        private static readonly ApplicationSettings _instance = new ApplicationSettings();

        private ApplicationSettings()
        {
            SegmentsCount = 1;
            Culture = CultureInfo.CurrentUICulture.Name == string.Empty ? "en-US" : CultureInfo.CurrentUICulture.Name;
        }

        public static ApplicationSettings Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// Number of segments a file is downloaded in
        /// </summary>
        public int SegmentsCount { get; set; }

        /// <summary>
        /// Culture name of the user interface, e.g. en-US
        /// </summary>
        public string Culture { get; set; }
    }
}
