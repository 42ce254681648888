namespace VideoDownloader.Model.Errors
{
    using VideoDownloader.Model;
    using VideoDownloader.Model.Enums;
    using VideoDownloader.Model.Errors;

    /// <summary>
    /// The extract action error.
    /// </summary>
    public partial class OnlineExtractActionError : IError
    {
        /// <summary>
        /// The namespace code.
        /// </summary>
        private const uint Namespace = 0x00000040;

        /// <summary>
        /// No error.
        /// </summary>
        public const uint None = 0x00000040;

        /// <summary>
        /// Video File not found.
        /// </summary>
        public const uint NoVideoFound = 0x00000041; // 65

        /// <summary>
        /// 66. It shares the ConnectionProblems category with InternetNotConnected.
        /// </summary>
        public const uint ConnectionProblems = 0x00000042;

        /// <summary>
        /// Output path or file name is not correct?
        /// </summary>
        public const uint OutputPathIsNotCorrect = 0x00000043; // 67

        /// <summary>
        /// Extraction failed.
        /// </summary>
        public const uint ExtractionFailed = 0x00000044; // 68

        /// <summary>
        /// 69.
        /// </summary>
        public const uint InternetNotConnected = 0x00000045;

        /// <summary>
        /// 70.
        /// </summary>
        public const uint WrongProxy = 0x00000046;

        /// <summary>
        /// 71. GetMessageCategory has no case for it, so it reports UnknownError.
        /// </summary>
        public const uint InitializationFailed = 0x00000047;

        /// <summary>
        /// Get or sets error.
        /// </summary>
        public uint Error { get; set; }

        /// <summary>
        /// None (0x40) and InitializationFailed have no case here, so both map to UnknownError, as
        /// does any code outside 0x40 to 0x47.
        /// </summary>
        public ErrorMessageCategory GetMessageCategory()
        {
            switch (this.Error)
            {
                case NoVideoFound:
                    return ErrorMessageCategory.NoVideoFound;
                case ConnectionProblems:
                case InternetNotConnected:
                    return ErrorMessageCategory.ConnectionProblems;
                case WrongProxy:
                    return ErrorMessageCategory.WrongProxy;
                case OutputPathIsNotCorrect:
                    return ErrorMessageCategory.OutputPathIssue;
                // Extraction failures are reported to the user as CannotExtractAudio.
                case ExtractionFailed:
                    return ErrorMessageCategory.CannotExtractAudio;
                default:
                    return ErrorMessageCategory.UnknownError;
            }
        }

        /// <summary>
        /// Define implicit OnlineExtractActionError.
        /// </summary>
        /// <param name="code"> Code of error. </param>
        /// <returns> New not extracted action error. </returns>
        public static implicit operator OnlineExtractActionError(uint code)
        {
            // A default-constructed instance has Error 0, which maps to UnknownError.
            return new OnlineExtractActionError
            {
                Error = code
            };
        }
    }
}
