/*
 * Maps ConversionType values to preset lookup strings and back, and answers capability questions
 * about a type. A preset is found by a group key plus a name within that group, so GetPresetKey
 * and GetPresetName are used as a pair. Several types share the name "Original", and Apple and
 * AppleIPad share the key "Apple", so neither string alone identifies a type. GetConversionByName
 * does not fully invert GetPresetKey: for the two Apple types it matches display labels, and for
 * PSP it matches the preset name instead of the key.
 */
using System;
using System.Collections.Generic;

namespace VideoDownloader.Model.Conversion
{
    public static class ConversionTypeExtensions
    {
        /// <summary>
        /// Group keys returned by GetPresetKey; for most types GetConversionByName matches the same
        /// strings.
        /// </summary>
        private const string AviPresetKey = "AVI";
        private const string MkvPresetKey = "MKV";
        private const string AndroidPresetKey = "Android";
        private const string ApplePresetKey = "Apple";
        /// <summary>
        /// The PSP key differs from the PSP preset name, and GetConversionByName matches only the
        /// name, so passing this key back returns Unknown.
        /// </summary>
        private const string PspPresetKey = "Sony";
        private const string Mp3PresetKey = "MP3";
        private const string Mp4PresetKey = "MP4";
        private const string Gp3PresetKey = "3GP";
        private const string WmvPresetKey = "WMV";
        private const string WebMPresetKey = "WebM";
        private const string FlvPresetKey = "FLV";

        /// <summary>
        /// Names of presets within a group, returned by GetPresetName; six of them are the same
        /// "Original" string.
        /// </summary>
        private const string AviPresetName = "Original";
        private const string MkvPresetName = "Original";
        private const string AndroidPresetName = "Large screen 480p";
        private const string ApplePresetName = "iPod Classic, Nano";
        /// <summary>
        /// This is the only name that separates AppleIPad from Apple, since both share
        /// ApplePresetKey.
        /// </summary>
        private const string AppleIPadPresetName = "iPad, iPad 2";
        private const string PspPresetName = "PSP";
        private const string Mp3PresetName = "192 Kbps";
        private const string Mp4PresetName = "Original";
        private const string Gp3PresetName = "320x240";
        private const string WmvPresetName = "Original";
        private const string WebMPresetName = "Original";
        private const string FlvPresetName = "Original";

        /// <summary>
        /// The receiver is never read, so every call yields the same three pairs in the same order.
        /// Each pair links a type that CanExportToiTunes accepts with the settings name of its
        /// iTunes checkbox default.
        /// </summary>
        public static IEnumerable<Tuple<ConversionType, string>> getNumerableRegistryPathForiTunesCheckBox(this ConversionType type)
        {
            ConversionType[] conversionTypes = {
                ConversionType.Apple, ConversionType.AppleIPad, ConversionType.MP3
            };
            // The loop runs over conversionTypes.Length, so entry i here must match entry i there.
            // A shorter array here throws, and extra entries here are silently dropped.
            string[] registryPaths = 
            {
                "defaultiTunesCheckBoxValue_Apple",
                "defaultiTunesCheckBoxValue_iPad",
                "defaultiTunesCheckBoxValue_MP3"
            };
            for (int i = 0; i < conversionTypes.Length; i++)
            {
                yield return new Tuple<ConversionType, string>(conversionTypes[i], registryPaths[i]);
            }
        }
        /// <summary>
        /// Determines whether this instance is premium conversion.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <returns>
        ///   <c>true</c> if the specified type is premium; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsPremiumConversion(this ConversionType type)
        {
            // Only MP3 and AVI count as premium; every other value, Unknown included, gives false.
            return type == ConversionType.MP3 || type == ConversionType.AVI;
        }

        /// <summary>
        /// Determines whether this instance can export to i tunes.
        /// </summary>
        /// <param name="type">Type of the.</param>
        /// <returns></returns>
        public static bool CanExportToiTunes(this ConversionType type)
        {
            // These are the same three types that getNumerableRegistryPathForiTunesCheckBox lists.
            return type == ConversionType.MP3 ||
                   type == ConversionType.Apple ||
                   type == ConversionType.AppleIPad;
        }

        /// <summary>
        /// Gets Preset ContainerType for specific  CodecConversionType
        /// </summary>
        /// <param name="conversionType">Type of the conversion.</param>
        /// <returns>The preset key, or an empty string for an unknown type.</returns>
        public static string GetPresetKey(this ConversionType conversionType)
        {
            // Values not listed, such as Unknown, fall to the default and get an empty string
            // rather than an exception.
            switch (conversionType)
            {
                case ConversionType.AVI:
                    return AviPresetKey;
                case ConversionType.MKV:
                    return MkvPresetKey;
                // Apple and AppleIPad fall through to one group key; GetPresetName is what tells
                // them apart.
                case ConversionType.Apple:
                case ConversionType.AppleIPad:
                    return ApplePresetKey;
                case ConversionType.Android:
                    return AndroidPresetKey;
                case ConversionType.MP3:
                    return Mp3PresetKey;
                case ConversionType.MP4:
                    return Mp4PresetKey;
                case ConversionType.PSP:
                    return PspPresetKey;
                case ConversionType.GP3:
                    return Gp3PresetKey;
                case ConversionType.WMV:
                    return WmvPresetKey;
                case ConversionType.WebM:
                    return WebMPresetKey;
                case ConversionType.FLV:
                    return FlvPresetKey;
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Gets Preset CodecType for specific  CodecConversionType
        /// </summary>
        /// <param name="conversionType">Type of the conversion.</param>
        /// <returns>The preset name, or an empty string for an unknown type.</returns>
        public static string GetPresetName(this ConversionType conversionType)
        {
            switch (conversionType)
            {
                case ConversionType.AVI:
                    return AviPresetName;
                case ConversionType.MKV:
                    return MkvPresetName;
                case ConversionType.Apple:
                    return ApplePresetName;
                case ConversionType.AppleIPad:
                    return AppleIPadPresetName;
                case ConversionType.Android:
                    return AndroidPresetName;
                case ConversionType.MP3:
                    return Mp3PresetName;
                case ConversionType.MP4:
                    return Mp4PresetName;
                case ConversionType.PSP:
                    return PspPresetName;
                case ConversionType.GP3:
                    return Gp3PresetName;
                case ConversionType.WMV:
                    return WmvPresetName;
                case ConversionType.WebM:
                    return WebMPresetName;
                case ConversionType.FLV:
                    return FlvPresetName;
                default:
                    return string.Empty;
            }
        }

        public static ConversionType GetConversionByName(string conversionName)
        {
            // The string switch is exact and case-sensitive, and null also reaches the default.
            // For example, "MP3" gives MP3, "mp3" gives Unknown, and "PSP" gives PSP.
            switch (conversionName)
            {
                case AviPresetKey:
                    return ConversionType.AVI;
                case MkvPresetKey:
                    return ConversionType.MKV;
                // The Apple types are matched by these literal labels, because both would
                // otherwise share the single "Apple" key.
                case "iPod / iPhone":
                    return ConversionType.Apple;
                case "iPad / iPad 2":
                    return ConversionType.AppleIPad;
                case AndroidPresetKey:
                    return ConversionType.Android;
                case Mp3PresetKey:
                    return ConversionType.MP3;
                case Mp4PresetKey:
                    return ConversionType.MP4;
                // This case matches the preset name "PSP", not PspPresetKey.
                case PspPresetName:
                    return ConversionType.PSP;
                case Gp3PresetKey:
                    return ConversionType.GP3;
                case WmvPresetKey:
                    return ConversionType.WMV;
                case WebMPresetKey:
                    return ConversionType.WebM;
                case FlvPresetKey:
                    return ConversionType.FLV;
                default:
                    return ConversionType.Unknown;
            }
        }
    }
}
