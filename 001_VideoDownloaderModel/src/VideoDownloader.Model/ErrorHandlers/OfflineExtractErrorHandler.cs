namespace VideoDownloader.Model.ErrorHandlers
{
    using VideoDownloader.Model.Errors;

    using VideoDownloader.Model.ErrorHandlers;

    /// <summary>
    /// The handlers that help to parse converter exit codes to error object.
    /// </summary>
    public class OfflineExtractErrorHandler : IErrorHandler
    {
        /// <summary>
        /// The parse error.
        /// </summary>
        /// <param name="error">
        /// The error code from nested converted object.
        /// </param>
        /// <returns>
        /// The <see cref="IError"/>.
        /// </returns>
        public IError ParseError(uint error)
        {
            OfflineExtractActionError result;
            // Only codes with bit 0x10 set are kept as given. For example, 0x12 is kept, while
            // 0x02 becomes ExtractionFailed.
            if ((error & 0x00000010) != 0)
            {
                result = error;
            }
            else
            {
                result = OfflineExtractActionError.ExtractionFailed;
            }

            return result;
        }
    }
}
