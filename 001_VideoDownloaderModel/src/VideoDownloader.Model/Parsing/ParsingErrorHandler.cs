/*
 * Turns a ParsingResult into a user-facing message title from DravotoCommon and logs a warning for
 * each failure case it recognizes. Its only state is one shared logger, so GetMessage needs no
 * setup before it is called.
 */
using VideoDownloader.Model.Enums;
using NLog;
using VideoDownloader.Common;

namespace VideoDownloader.Model.Parsing
{
    /// <summary>
    /// Provides methods for handling request result enum
    /// </summary>
    public static class ParsingErrorHandler
    {
        /// <summary>
        ///  Gets message
        /// </summary>
        /// <param name="result">Analyze result</param>
        public static string GetMessage(ParsingResult result)
        {
            // Each listed case writes its warning before it returns, so the log records the
            // failure even if the caller ignores the text.
            switch (result)
            {
                case ParsingResult.Failed:
                    Logger.Warn("Parsing failed.");
                    return DravotoCommon.MsgTitleGetInfoFailed;
                case ParsingResult.AnotherSite:
                    Logger.Warn("Site not supported.");
                    return DravotoCommon.MsgTitleSiteNotSupported;
                case ParsingResult.InvalidRegionError:
                    Logger.Warn("Video not available in current country.");
                    return DravotoCommon.MsgTitleWrongCountry;
                case ParsingResult.InternetProblems:
                    Logger.Warn("Internet problems.");
                    return DravotoCommon.MsgTitleConnectionError;
                case ParsingResult.NoLinks:
                    Logger.Warn("No links.");
                    return DravotoCommon.MsgTitleNoVideo;
                case ParsingResult.EmptyVideoList:
                    Logger.Warn("Empty playlist or user channel");
                    return DravotoCommon.MsgTitleEmptyPlaylistOrChannel;
                // Any other value returns an empty string and writes nothing to the log.
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Declared after the method, but as a static field initializer it runs before GetMessage
        /// is first called, so Logger is already set there.
        /// </summary>
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
    }
}
