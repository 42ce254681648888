/*
 * Root object that XmlSerializer reads from the profiles data file: named lists of presets, codec
 * profiles, and codec entries from FMProfileManager that VideoCodecManager searches by codec
 * string.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using VideoDownloader.Common.Presets;

namespace VideoDownloader.Common.CodecProfiles
{
    /// <summary>
    /// The profiles data file: preset lists, codec profiles and the encoders' limits
    /// </summary>
    public class ProfilesXML
    {
        /// <summary>
        /// The lists start empty, so a file that lacks one of these elements, or a manager built
        /// with no file at all, gives empty lists rather than null.
        /// </summary>
        public ProfilesXML()
        {
            Profiles = new List<ProfilesList>();
            VideoCodecProfiles = new List<VideoCodecProfile>();
            VideoCodecs = new List<FMProfileManager.VideoCodec>();
        }

        /// <summary>
        /// XmlArrayItem names each item element ProfilesList, and the surrounding array element
        /// takes the property name.
        /// </summary>
        [XmlArrayItem("ProfilesList")]
        public List<ProfilesList> Profiles { get; set; }

        [XmlArrayItem("VideoCodecProfile")]
        public List<VideoCodecProfile> VideoCodecProfiles { get; set; }

        [XmlArrayItem("VideoCodec")]
        public List<FMProfileManager.VideoCodec> VideoCodecs { get; set; }
    }

    /// <summary>
    /// A named group of presets; Name is read from an attribute, not from a child element.
    /// </summary>
    public class ProfilesList
    {
        public ProfilesList()
        {
            Presets = new List<Preset>();
        }

        [XmlAttribute]
        public string Name { get; set; }

        [XmlArrayItem("Preset")]
        public List<Preset> Presets { get; set; }
    }
}
