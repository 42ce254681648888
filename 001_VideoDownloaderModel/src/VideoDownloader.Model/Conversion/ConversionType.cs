/*
 * Names the target formats a conversion can produce, each carrying a human-readable Description
 * label. Unknown, the zero default, has no label.
 */
using System.ComponentModel;

namespace VideoDownloader.Model.Conversion
{
    public enum ConversionType
    {
        Unknown,
        [Description("MP3")]
        MP3,
        [Description("AVI")]
        AVI,
        [Description("WMV")]
        WMV,
        /// <summary>
        /// Named GP3 because a C# identifier cannot begin with a digit; its label is "3GP".
        /// </summary>
        [Description("3GP")]
        GP3,
        [Description("iPod / iPhone")]
        Apple,
        [Description("Android")]
        Android,
        [Description("iPad / iPad 2")]
        AppleIPad,
        [Description("PSP")]
        PSP,
        [Description("MKV")]
        MKV,
        [Description("WebM")]
        WebM,
        [Description("MP4")]
        MP4,
        [Description("FLV")]
        FLV,
    }
}
