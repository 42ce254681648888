using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace VideoDownloader.Common.CodecProfiles
{
    /// <summary>
    /// How a video track is encoded: the encoder and its options, in one pass or in several
    /// </summary>
    public class VideoCodecProfile
    {
        public VideoCodecProfile()
        {
            Presets = new List<VideoCodecPreset>();
        }

        [XmlAttribute]
        public string GUID { get; set; }

        [XmlElement("VideoCodecPreset")]
        public List<VideoCodecPreset> Presets { get; set; }

        public VideoCodecPreset VideoCodecPreset()
        {
            return Presets.First();
        }

        /// <summary>The preset of the multi-pass or the single-pass encoding</summary>
        public VideoCodecPreset VideoCodecPreset(bool multiPass, int passIndex)
        {
            return Presets.FirstOrDefault(preset => (preset.PassCount > 1) == multiPass) ?? VideoCodecPreset();
        }
    }

    public class VideoCodecPreset
    {
        public VideoCodecPreset()
        {
            Options = new List<VideoCodecPresetOption>();
        }

        [XmlAttribute]
        public string CodecSTR { get; set; }

        [XmlAttribute]
        public int PassCount { get; set; }

        [XmlElement("Option")]
        public List<VideoCodecPresetOption> Options { get; set; }
    }

    public class VideoCodecPresetOption
    {
        [XmlAttribute]
        public int PassIndex { get; set; }

        /// <summary>Encoder options of the pass, as ffmpeg takes them (e.g. "-preset veryfast")</summary>
        [XmlText]
        public string Options { get; set; }
    }
}
