using System.Xml.Serialization;
using FMMediaFormatsLib;

namespace VideoDownloader.Common.Presets
{
    /// <summary>
    /// Output settings of one conversion: container, video and audio; read from the profiles data file
    /// </summary>
    public class Preset
    {
        public Preset()
        {
            FormatFile = new PresetFormatFile();
        }

        [XmlAttribute]
        public string Name { get; set; }

        /// <summary>Name of the list the preset belongs to (set when the presets are loaded)</summary>
        [XmlIgnore]
        public string GroupName { get; set; }

        public PresetFormatFile FormatFile { get; set; }

        public PresetVideo Video { get; set; }

        public PresetAudio Audio { get; set; }
    }

    public class PresetFormatFile
    {
        /// <summary>Container as the media engine knows it</summary>
        [XmlAttribute]
        public string Format { get; set; }

        [XmlAttribute]
        public string Extension { get; set; }
    }

    /// <summary>
    /// A wanted value with its limits; zero means not set
    /// </summary>
    public class PresetRange<T>
    {
        [XmlAttribute]
        public T Value { get; set; }

        [XmlAttribute]
        public T Min { get; set; }

        [XmlAttribute]
        public T Max { get; set; }
    }

    public class PresetFrameRect
    {
        public PresetFrameRect()
        {
            Width = new PresetRange<int>();
            Height = new PresetRange<int>();
        }

        public PresetRange<int> Width { get; set; }

        public PresetRange<int> Height { get; set; }
    }

    public class PresetFrameRate
    {
        /// <summary>Time base of the wanted frame rate (1/25 for 25 fps); zeros keep the input's</summary>
        public FrameRateStruct Value { get; set; }

        [XmlAttribute]
        public double Min { get; set; }

        [XmlAttribute]
        public double Max { get; set; }
    }

    public class PresetVideo
    {
        public PresetVideo()
        {
            Bitrate = new PresetRange<int>();
            FrameRect = new PresetFrameRect();
            FrameRate = new PresetFrameRate();
        }

        /// <summary>GUID of the codec profile the video is encoded with</summary>
        [XmlAttribute]
        public string CodecProfile { get; set; }

        public PresetRange<int> Bitrate { get; set; }

        public PresetFrameRect FrameRect { get; set; }

        public PresetFrameRate FrameRate { get; set; }
    }

    public class PresetAudio
    {
        public PresetAudio()
        {
            Bitrate = new PresetRange<int>();
            Channels = new PresetRange<int>();
            SampleRate = new PresetRange<int>();
            SampleSize = new PresetRange<int>();
        }

        /// <summary>Encoder of the audio track</summary>
        [XmlAttribute]
        public string CodecSTR { get; set; }

        public PresetRange<int> Bitrate { get; set; }

        public PresetRange<int> Channels { get; set; }

        public PresetRange<int> SampleRate { get; set; }

        public PresetRange<int> SampleSize { get; set; }
    }
}
