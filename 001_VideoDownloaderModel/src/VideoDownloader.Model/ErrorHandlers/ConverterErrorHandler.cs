namespace VideoDownloader.Model.ErrorHandlers
{
    using VideoDownloader.Model.Errors;
    using VideoDownloader.Model.ErrorHandlers;

    /// <summary>
    /// The handlers that help to parse converter exit codes to error object.
    /// </summary>
    public partial class ConverterErrorHandler : IErrorHandler
    {
        /// <summary>
        /// Wraps the code unchanged through the implicit uint conversion. A code matching no
        /// constant gets the Unknown message category.
        /// </summary>
        public IError ParseError(uint error)
        {
            return (ConversionError)error;
        }
    }
}
