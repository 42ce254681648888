/*
 * Decides the conversion and the file extension of a task's output from its action, an explicit
 * conversion type and the source's extension. FromActionAndQualityInfo reads the extension from
 * the quality's format type. ToConversionType settles the conversion, and GetFileExtension uses it
 * only for extract and convert actions; for any other action the source's extension is kept.
 */
using System;
using AlvaLin;
using VideoDownloader.Model.Conversion;
using VideoDownloader.Model.Enums;

namespace VideoDownloader.Model
{
    /// <summary>
    /// What the task writes: the downloaded file as it is, its audio track, or a conversion
    /// </summary>
    [Serializable]
    public class OutputType
    {
        private readonly TaskAction _action;
        private readonly ConversionType _conversionType;
        private readonly string _sourceExtension;

        public OutputType(TaskAction action, ConversionType conversionType, string sourceExtension)
        {
            _action = action;
            _conversionType = conversionType;
            // A null or empty source extension is stored as "flv", so the later steps never see an
            // empty one.
            _sourceExtension = string.IsNullOrEmpty(sourceExtension) ? "flv" : sourceExtension;
        }

        public static OutputType FromActionAndQualityInfo(TaskAction action, QualityInfo qualityInfo, ConversionType conversionType)
        {
            // The format type's text is taken as the extension, for example "mp4"; a null format
            // type passes null, which the constructor turns into "flv".
            var extension = qualityInfo.m_formatType != null ? qualityInfo.m_formatType.ToString() : null;
            return new OutputType(action, conversionType, extension);
        }

        /// <summary>
        /// The conversion asked for, else MP3 for an audio track, else the one that keeps the downloaded format
        /// </summary>
        public ConversionType ToConversionType()
        {
            // An explicit conversion type always wins over the action and the source extension.
            if (_conversionType != ConversionType.Unknown)
                return _conversionType;
            if (_action == TaskAction.Extract)
                return ConversionType.MP3;
            // Matching is case-sensitive, so "MP4" falls through to FLV like any other unlisted
            // extension.
            switch (_sourceExtension)
            {
                case "mp4":
                    return ConversionType.MP4;
                case "3gp":
                    return ConversionType.GP3;
                case "aac":
                    // An aac source maps to MP3, the same as an extract action.
                    return ConversionType.MP3;
                default:
                    return ConversionType.FLV;
            }
        }

        /// <summary>
        /// Extension of the output file, with its dot
        /// </summary>
        public string GetFileExtension()
        {
            // For example, Download with source "mp4" gives ".mp4", while Convert with
            // ConversionType.Unknown and source "webm" goes through ToConversionType to FLV and
            // gives ".flv".
            switch (_action)
            {
                case TaskAction.Extract:
                case TaskAction.Convert:
                case TaskAction.ConvertWithLogo:
                    return GetConversionExtension(ToConversionType());
                default:
                    // The source extension is stored without a dot, so one is added here.
                    return "." + _sourceExtension;
            }
        }

        private static string GetConversionExtension(ConversionType conversionType)
        {
            switch (conversionType)
            {
                case ConversionType.MP3:
                    return ".mp3";
                case ConversionType.AVI:
                    return ".avi";
                case ConversionType.WMV:
                    return ".wmv";
                case ConversionType.GP3:
                    return ".3gp";
                case ConversionType.MKV:
                    return ".mkv";
                case ConversionType.WebM:
                    return ".webm";
                case ConversionType.FLV:
                    return ".flv";
                default:
                    // Every type not listed above, including MP4 and Unknown, gives ".mp4".
                    return ".mp4";
            }
        }
    }
}
