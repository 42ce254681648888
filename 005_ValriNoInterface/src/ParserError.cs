using System.Collections.Generic;

namespace AlvaLin
{
    /// <summary>
    /// List of the possible video parsing errors
    /// </summary>
    public class ParserError
    {
        ///<summary>
        ///The namespace constant for error code
        ///</summary>
        public const uint Namespace           = 0x00000040;
        /// <summary>
        /// Unsupported site error
        /// </summary>
        public const uint UNSUPPORTED_SITE    = 0x00000041; //the site is not supported
        /// <summary>
        /// Parsing error
        /// </summary>
        public const uint PARSING_ERROR       = 0x00000042;
        /// <summary>
        /// Input Url error
        /// </summary>
        public const uint INPUT_URL_ERROR     = 0x00000043;

        public const uint VIDEO_FILE_NOT_FOUND = 0x00000044;

        public const uint LOGIN_FAILED = 0x00000045;

        public const uint AUTH_NEEDED= 0x00000046;

        public const uint LOGIN_NOT_CORRESPONDED = 0x00000047;

        public const uint ERROR_COUNTRY_BLOCK = 0x00000048;

        public const uint FULLEPISODE_NOT_SUPPORTED = 0x00000049;

        public const uint VIDEO_FROM_OTHER_SITE = 0x0000004a;
        /// <summary>
        /// Ok Video service returns the unknown content type
        /// </summary>
        public const uint UNKNOWN_CONTENT_TYPE = 0x0000004B;

        public const uint UNKNOWN_ERROR = 0x0000004c;

        public const uint VKONTAKTE_WRONG_URL_FORMAT = 0x0000004E;

        public const uint RUTUBE_WRONG_URL_FORMAT = 0x0000004F;

        public const uint MAIL_WRONG_URL_FORMAT = 0x00000050;
        

        public uint m_error;

        /// <summary>
        /// Casts standart uint to the Error code constructor
        /// </summary>
        /// <param name="code">The uint error code.</param>       
        public static implicit operator ParserError(uint code)
        {
            ParserError result = new ParserError();
            result.m_error = code;
            return result;
        }
    }
}
