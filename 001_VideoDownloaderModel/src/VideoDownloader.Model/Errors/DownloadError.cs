/*
 * Represents a download failure as a numeric code in a range starting at 32, and maps that code to
 * a message category for display. The implicit conversion from uint lets code constants be
 * returned where a DownloadError or IError is expected. The equality operators compare instances
 * by code rather than by reference.
 */
using VideoDownloader.Model.Enums;

namespace VideoDownloader.Model.Errors
{
    public class DownloadError : IError
    {
        /// <summary>
        /// Base of this class's code range: None is 32, the specific errors run from 33 to 40, and
        /// Unknown is 48.
        /// </summary>
        private const uint Namespace = 32;

        public const uint None = Namespace + 0;
        public const uint CannotSave = Namespace + 1;
        public const uint CannotCreateDirectory = Namespace + 2;
        public const uint NoVideoFound = Namespace + 3;
        public const uint ConnectionProblems = Namespace + 4;
        public const uint InternetNotConnected = Namespace + 5;
        public const uint WrongProxy = Namespace + 6;
        public const uint InitlalizationError = Namespace + 7;
        public const uint NotEnoughFreeSpaceError = Namespace + 8;
        public const uint Unknown = Namespace + 16;

        public DownloadError(uint error)
        {
            Error = error;
        }

        public uint Error { get; set; }

        /// <summary>
        /// Codes without their own case, including None and Unknown, map to the Unknown category.
        /// </summary>
        public ErrorMessageCategory GetMessageCategory()
        {
            switch (Error)
            {
                case CannotSave:
                    return ErrorMessageCategory.CannotSave;
                case CannotCreateDirectory:
                    return ErrorMessageCategory.CannotCreateDirectory;
                case NoVideoFound:
                    return ErrorMessageCategory.NoVideoFound;
                case ConnectionProblems:
				// A missing internet connection has no separate category and is shown as a
				// connection problem.
				case InternetNotConnected:
                    return ErrorMessageCategory.ConnectionProblems;
                case WrongProxy:
                    return ErrorMessageCategory.WrongProxy;
                case InitlalizationError:
                    return ErrorMessageCategory.InitializationError;
                case NotEnoughFreeSpaceError:
                    return ErrorMessageCategory.NotEnoughFreeSpaceError;
                default:
                    return ErrorMessageCategory.Unknown;
            }
        }

        #region Equality members

        public static bool operator ==(DownloadError firstError, DownloadError secondError)
        {
            // Two nulls are equal, and a null is never equal to a non-null; otherwise instances
            // with the same code are equal even when they are distinct objects.
            if (ReferenceEquals(firstError, null) || ReferenceEquals(secondError, null)) return ReferenceEquals(firstError, secondError);
            return firstError.Error == secondError.Error;
        }

        public static bool operator !=(DownloadError firstError, DownloadError secondError)
        {
            return !(firstError == secondError);
        }
        #endregion

        /// <summary>
        /// Each conversion builds a new instance, so two values converted from the same code are
        /// different references and compare equal only through ==.
        /// </summary>
        public static implicit operator DownloadError(uint code)
        {
            var error = new DownloadError(code);
            return error;
        }
    }
}
