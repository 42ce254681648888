using System.Collections.Generic;

namespace AlvaLin
{
    //recommended range for downloader is [0x00000010 0x0000001f]

    /// <summary>
    /// List of the possible downloading errors
    /// </summary>
    public class DownloaderError
    {
        ///<summary>
        ///The namespace constant for error code
        ///</summary>
        public const uint Namespace = 0x00000010;

        /// <summary>
        /// Cannot create the target directory
        /// </summary>
        public const uint CannotCreateDirectory = 0x00000011;

        /// <summary>
        /// Disk error etc.
        /// </summary>
        public const uint CannotOpenFile = 0x00000012;

        /// <summary>
        /// Connection error
        /// </summary>
        public const uint CannotGetRemoteFileInfo = 0x00000013;

        /// <summary>
        /// The ffmpeg demux error
        /// </summary>
        public const uint TrackDownloadParsingError = 0x00000014;

        /// <summary>
        /// The unknown error
        /// </summary>
        public const uint UnknownError = 0x00000015;

        /// <summary>
        /// The raw code; the constants above follow Namespace (0x10), running 0x11 to 0x15 inside
        /// the 0x10–0x1f range.
        /// </summary>
        public uint m_error;

        /// <summary>
        /// Casts standart uint to the Error code constructor
        /// </summary>
        /// <param name="code">The uint error code.</param>       
        public static implicit operator DownloaderError(uint code)
        {
            // Lets a constant be assigned directly, e.g. DownloaderError e = CannotOpenFile gives
            // m_error 0x12; any uint is stored as is.
            DownloaderError result = new DownloaderError();
            result.m_error = code;
            return result;
        }
    }
}
