// Stand-in for the maker's profile manager (FMProfileManager.VideoCodec): the limits of a video encoder, read from
// the profiles data file.
using System.Collections.Generic;
using System.Xml.Serialization;
using FMMediaFormatsLib;

namespace FMProfileManager
{
    /// <summary>
    /// Limits of a video encoder
    /// </summary>
    public class VideoCodec
    {
        public VideoCodec()
        {
            FrameMultiplicity = 2;
            FrameRates = new List<FrameRateStruct>();
        }

        [XmlAttribute]
        public string CodecSTR { get; set; }

        /// <summary>0: bitrate by the frame area, 1: by the frame diagonal</summary>
        [XmlAttribute]
        public int BitrateFormulaNum { get; set; }

        /// <summary>Width and height are multiples of it</summary>
        [XmlAttribute]
        public int FrameMultiplicity { get; set; }

        [XmlAttribute]
        public int MaxBitrate { get; set; }

        [XmlAttribute]
        public int MinWidth { get; set; }

        [XmlAttribute]
        public int MinHeight { get; set; }

        [XmlAttribute]
        public int MaxWidth { get; set; }

        [XmlAttribute]
        public int MaxHeight { get; set; }

        /// <summary>Frame rates the encoder takes; empty when it takes any</summary>
        [XmlArrayItem("FrameRate")]
        public List<FrameRateStruct> FrameRates { get; set; }
    }

    /// <summary>
    /// Orders frame rates from the lowest
    /// </summary>
    public class FrameRateComparer : IComparer<FrameRateStruct>
    {
        public int Compare(FrameRateStruct x, FrameRateStruct y)
        {
            return x.Quotient.CompareTo(y.Quotient);
        }
    }
}
