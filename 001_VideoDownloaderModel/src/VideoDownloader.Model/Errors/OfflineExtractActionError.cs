namespace VideoDownloader.Model.Errors
{
    using VideoDownloader.Model;
    using VideoDownloader.Model.Enums;
    using VideoDownloader.Model.Errors;

    /// <summary>
    /// The extract action error.
    /// </summary>
    public class OfflineExtractActionError : IError
    {
        /// <summary>
        /// The namespace code.
        /// </summary>
        private const uint Namespace = 0x00000010;

        /// <summary>
        /// No error.
        /// </summary>
        public const uint None = 0x00000010;

        /// <summary>
        /// Input file not found.
        /// </summary>
        public const uint InputFileNotExist = 0x00000011; // 17

        /// <summary>
        /// Open source media failed.
        /// </summary>
        public const uint MediaSourceOpenFailed = 0x00000012; // 18

        /// <summary>
        /// Output path or file name is not correct?
        /// </summary>
        public const uint OutputPathIsNotCorrect = 0x00000013; // 19

        /// <summary>
        /// Extraction failed.
        /// </summary>
        public const uint ExtractionFailed = 0x00000014; // 20

        /// <summary>
        /// Setting the MTA apartment state failed.
        /// </summary>
        public const uint MtaApartmentStateSettingFailed = 0x00000015; // 21

        /// <summary>
        /// Get or sets error.
        /// </summary>
        public uint Error { get; set; }

        /// <summary>
        /// The get message category.
        /// </summary>
        /// <returns>
        /// The <see cref="ErrorMessageCategory"/>.
        /// </returns>
        public ErrorMessageCategory GetMessageCategory()
        {
            // Only codes 0x11 to 0x15 have their own categories. None (0x10) and codes from other
            // ranges fall through to UnknownError.
            switch (this.Error)
            {
                // Four different failures share the IOProblems category, so the category alone
                // cannot tell a missing input file from a failed extraction.
                case InputFileNotExist:
                case MediaSourceOpenFailed:
                case ExtractionFailed:
                case MtaApartmentStateSettingFailed:
                    return ErrorMessageCategory.IOProblems;
                case OutputPathIsNotCorrect:
                    return ErrorMessageCategory.OutputPathIssue;
                default:
                    return ErrorMessageCategory.UnknownError;
            }
        }

        /// <summary>
        /// Define implicit OfflineExtractActionError.
        /// </summary>
        /// <param name="code"> Code of error. </param>
        /// <returns> New not extracted action error. </returns>
        public static implicit operator OfflineExtractActionError(uint code)
        {
            // There is no constructor that takes a code, so the conversion sets Error through the
            // initializer. A default-constructed instance has Error 0, which is outside this range
            // and maps to UnknownError.
            return new OfflineExtractActionError
            {
                Error = code
            };
        }
    }
}
