namespace VideoDownloader.Model.Errors
{
    using VideoDownloader.Model;
    using VideoDownloader.Model.Enums;
    using VideoDownloader.Model.Errors;

    /// <summary>
    /// Error while restoring links from string.
    /// </summary>
    public class RestoreError : IError
    {
        /// <summary>
        /// Restore Namespace
        /// </summary>
        private const uint Namespace = 0x00000020;

        /// <summary>
        /// Restore error. Initialization error
        /// </summary>
        public const uint InitlalizationError = 0x00000021; //33

        /// <summary>
        /// Restore error. Unknown error
        /// </summary>
        public const uint Unknown = 0x00000022; //34

        /// <summary>
        /// Restore error. The download manager already holds a downloader for the file
        /// </summary>
        public const uint DownloaderAlreadyExists = 0x00000023; //35

        /// <summary>
        /// Any uint is accepted; codes with no matching case map to UnknownError.
        /// </summary>
        public RestoreError(uint error)
        {
            this.Error = error;
        }

        /// <summary>
        /// Error code
        /// </summary>
        public uint Error { get; set; }


        /// <summary>
        /// Gets the category of error in MessagesDictionary
        /// </summary>
        public ErrorMessageCategory GetMessageCategory()
        {
            // Only InitlalizationError has its own category. Unknown and DownloaderAlreadyExists
            // both map to UnknownError.
            switch (Error)
            {
                case InitlalizationError:
                    return ErrorMessageCategory.InvalidObjectState;
                default:
                    return ErrorMessageCategory.UnknownError;
            }
        }

        /// <summary>
        /// Lets a bare code constant be returned where a RestoreError is expected.
        /// </summary>
        public static implicit operator RestoreError(uint code)
        {
            return new RestoreError(code);
        }
    }
}
