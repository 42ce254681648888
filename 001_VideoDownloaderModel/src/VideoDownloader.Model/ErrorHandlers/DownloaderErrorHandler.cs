/*
 * Turns a raw numeric error code into a DownloadError. ParseError checks bit 128 first, then bit
 * 16, and hands the full code to the matching switch. A code with neither bit set, or a value its
 * switch does not list, becomes DownloadError.Unknown.
 */
using VideoDownloader.Model.Errors;

namespace VideoDownloader.Model.ErrorHandlers
{
    public class DownloaderErrorHandler : IErrorHandler
    {
        /// <summary>
        /// This bit is tested first, so a code that has it set is treated as a connection error
        /// even if bit 16 is also set.
        /// </summary>
        private const uint ConnectionErrorFlag = 128;
        private const uint InternalErrorFlag = 16;

        public IError ParseError(uint error)
        {
            // Starts as Unknown, so a code with neither flag bit, such as 5, falls through
            // unchanged.
            DownloadError downloaderError = DownloadError.Unknown;

            // Example: 134 has bit 128 set, so it goes to ParseConnectionError and becomes
            // InternetNotConnected; 18 lacks bit 128 but has bit 16, so it becomes CannotSave.
            if ((error & ConnectionErrorFlag) != 0)
            {
                downloaderError = ParseConnectionError(error);
            }
            else if ((error & InternalErrorFlag) != 0)
            {
                downloaderError = ParseDownloaderError(error);
            }

            return downloaderError;
        }

        private static DownloadError ParseDownloaderError(uint error)
        {
            DownloadError downloaderError;
            // Matches the whole code, not just the bits below the flag, so only 17, 18, 19, 21 and
            // 22 map to a specific error; 20, for example, becomes Unknown.
            switch (error)
            {
                case 19:
                case 21:
                    {
                        downloaderError = DownloadError.NoVideoFound;
                        break;
                    }
                case 18:
                    {
                        downloaderError = DownloadError.CannotSave;
                        break;
                    }
                case 17:
                    {
                        downloaderError = DownloadError.CannotCreateDirectory;
                        break;
                    }
                case 22:
                    {
                        downloaderError = DownloadError.NotEnoughFreeSpaceError;
                        break;
                    }
                default:
                    {
                        downloaderError = DownloadError.Unknown;
                        break;
                    }
            }
            return downloaderError;
        }

        private static DownloadError ParseConnectionError(uint connectionError)
        {
            DownloadError downloaderError;
            // The listed codes map to three outcomes; 128, 130, 135 and any value above 140 become
            // Unknown.
            switch (connectionError)
            {
                case 129:
                case 132:
                case 133:
                case 136:
                case 137:
                case 138:
                case 139:
                case 140:
                    {
                        downloaderError = DownloadError.ConnectionProblems;
                        break;
                    }
                case 134:
                    {
                        downloaderError = DownloadError.InternetNotConnected;
                        break;
                    }
                case 131:
                    {
                        downloaderError = DownloadError.WrongProxy;
                        break;
                    }
                default:
                    {
                        downloaderError = DownloadError.Unknown;
                        break;
                    }
            }
            return downloaderError;
        }
    }
}
