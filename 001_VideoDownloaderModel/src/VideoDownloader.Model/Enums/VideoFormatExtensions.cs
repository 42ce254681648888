/*
 * Maps a container format type to the VideoFormat enum, giving callers one set of video container
 * kinds to branch on.
 */
namespace VideoDownloader.Model.Enums
{

    using AlvaLin;

    /// <summary>
    /// Extensions for the video (an audio) file format.
    /// </summary>
    public static class VideoFormatExtensions
    {
        public static VideoFormat ToVideoFormat(this FormatType format)
        {
            // Switches on the integer value, so raw values 6 and 7 can map to WebM and MKV;
            // anything unlisted returns Unknown.
            switch ((int)format)
            {
                case FormatType.FLV: return VideoFormat.FLV;
                case FormatType.MP4: return VideoFormat.MP4;
                case FormatType.GP3: return VideoFormat.GP3;
                case 6: return VideoFormat.WebM;
                case 7: return VideoFormat.MKV;
                default: return VideoFormat.Unknown;
            }
        }
    }
}
