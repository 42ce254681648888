namespace VideoDownloader.Model.Errors
{
    using VideoDownloader.Model.Enums;

    using VideoDownloader.Model.Errors;
    using VideoDownloader.Model;

    /// <summary>
    /// Parsing error.
    /// </summary>
    public class DetectError : IError
    {
        /// <summary>
        /// Code of namespace.
        /// </summary>
        private const uint _namespace = 0x00000080;

        /// <summary>
        /// Parsing failed error.
        /// </summary>
        public const uint Failed = 0x00000080;

        /// <summary>
        /// The cancel parsing.
        /// </summary>
        public const uint CancelParsing = 0x00000081;

        /// <summary>
        /// Internet not connected problems.
        /// </summary>
        public const uint InternetProblems = 0x00000082; // 130

        /// <summary>
        /// Invalid region error.
        /// </summary>
        public const uint InvalidRegionError = 0x00000083; // 131

        /// <summary>
        /// No links in result of parsing. 
        /// </summary>
        public const uint NoLinks = 0x00000084; // 132

        /// <summary>
        /// Tbe video is private.
        /// </summary>
        public const uint PrivateVideo = 0x00000085; // 133

        /// <summary>
        /// The capture error to play video.
        /// </summary>
        public const uint CaptureErrorPlayVideo = 0x00000086; // 134
        
        /// <summary>
        /// Login not successed.
        /// </summary>
        public const uint SnifferLoginFailed = 0x00000087; // 135

        /// <summary>
        /// The getter returns this for any result it has no case for. Setting it leaves the stored
        /// result unchanged.
        /// </summary>
        public const uint UnknownError = 0x00000088; // 136

        /// <summary>
        /// Maps to ParsingResult.EmptyVideoList.
        /// </summary>
        public const uint EmptyPlaylistOrChannel = 0x00000089; // 137

        /// <summary>
        /// The result.
        /// </summary>
        private ParsingResult result;

        /// <summary>
        /// Initializes a new instance of the <see cref="DetectError"/> class.
        /// </summary>
        /// <param name="result"> The IError of error. </param>
        public DetectError(uint result)
        {
            // Goes through the setter. A code it does not recognise leaves result at
            // default(ParsingResult).
            this.Error = result;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DetectError"/> class.
        /// </summary>
        /// <param name="result"> The IError of error. </param>
        public DetectError(ParsingResult result)
        {
            this.result = result;
        }

        /// <summary>
        /// Error ID.
        /// </summary>
        public uint Error
        {
            // Error is derived from result on every read, not stored. A code round-trips only if
            // both switches list it. Failed comes back as _namespace, the same value, 0x80.
            get
            {
                switch (this.result)
                {
                    case ParsingResult.Failed:
                        return _namespace;
                    case ParsingResult.CancelParsing:
                        return CancelParsing;
                    case ParsingResult.InternetProblems:
                        return InternetProblems;
                    case ParsingResult.InvalidRegionError:
                        return InvalidRegionError;
                    case ParsingResult.NoLinks:
                        return NoLinks;
                    case ParsingResult.EmptyVideoList:
                        return EmptyPlaylistOrChannel;
                    case ParsingResult.PrivateVideo:
                        return PrivateVideo;
                    case ParsingResult.CaptureErrorPlayVideo:
                        return CaptureErrorPlayVideo;
                    case ParsingResult.SnifferLoginFailed:
                        return SnifferLoginFailed;
                    default:
                        return UnknownError;
                }
            }

            // An unlisted code is ignored. For example, setting 0x99 keeps the previous result, so
            // reading Error then gives that result's code, not 0x99.
            set
            {
                switch (value)
                {
                    case Failed:
                        this.result = ParsingResult.Failed;
                        break;
                    case CancelParsing:
                        this.result = ParsingResult.CancelParsing;
                        break;
                    case InternetProblems:
                        this.result = ParsingResult.InternetProblems;
                        break;
                    case InvalidRegionError:
                        this.result = ParsingResult.InvalidRegionError;
                        break;
                    case NoLinks:
                        this.result = ParsingResult.NoLinks;
                        break;
                    case PrivateVideo:
                        this.result = ParsingResult.PrivateVideo;
                        break;
                    case CaptureErrorPlayVideo:
                        this.result = ParsingResult.CaptureErrorPlayVideo;
                        break;
                    case SnifferLoginFailed:
                        this.result = ParsingResult.SnifferLoginFailed;
                        break;
                    case EmptyPlaylistOrChannel:
                        this.result = ParsingResult.EmptyVideoList;
                        break;
                    case UnknownError:
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Define message category for error.
        /// </summary>
        /// <returns>
        /// The message category.
        /// </returns>
        public ErrorMessageCategory GetMessageCategory()
        {
            // Only InternetProblems and PrivateVideo get their own category. Every other result,
            // including CancelParsing, is shown as ParsingProblems.
            switch (this.result)
            {
                case ParsingResult.InternetProblems:
                    return ErrorMessageCategory.InternetProblems;
                case ParsingResult.PrivateVideo:
                    return ErrorMessageCategory.PrivateVideo;
                default:
                    return ErrorMessageCategory.ParsingProblems;
            }
        }
    }
}
