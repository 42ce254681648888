/*
 * Loads the profiles data file once, on the first read of Instance, then answers lookups of codec
 * profiles and of codec entries by codec string. Load looks for the file in the folder of the
 * executing assembly. A missing file gives a manager with empty lists rather than an error.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;
using FMProfileManager;

namespace VideoDownloader.Common.CodecProfiles
{
    public interface IVideoCodecManager
    {
        VideoCodec VideoCodecByCodecSTR(string codecStr);
    }

    /// <summary>
    /// The codec profiles and the encoders' limits of the profiles data file
    /// </summary>
    public class VideoCodecManager : IVideoCodecManager
    {
        /// <summary>
        /// Relative to the folder of the executing assembly, which Load puts in front of it.
        /// </summary>
        public static readonly string DownloaderProfilesRelativePath = Path.Combine("Profiles", "DownloaderProfiles.xml");

        /// <summary>
        /// Lazy with a factory defaults to thread-safe execution, so Load runs at most once; if it
        /// throws, that exception is cached and thrown again on every later read of Instance.
        /// </summary>
        private static readonly Lazy<VideoCodecManager> _instance = new Lazy<VideoCodecManager>(Load);

        private readonly ProfilesXML _profiles;

        private VideoCodecManager(ProfilesXML profiles)
        {
            _profiles = profiles;
        }

        public static VideoCodecManager Instance
        {
            get { return _instance.Value; }
        }

        public IEnumerable<VideoCodecProfile> VideoCodecProfiles
        {
            get { return _profiles.VideoCodecProfiles; }
        }

        /// <summary>
        /// Returns the first entry whose CodecSTR equals the argument by ordinal, case-sensitive
        /// comparison, or null when none matches.
        /// </summary>
        public VideoCodec VideoCodecByCodecSTR(string codecStr)
        {
            return _profiles.VideoCodecs.FirstOrDefault(codec => codec.CodecSTR == codecStr);
        }

        private static VideoCodecManager Load()
        {
            var folder = Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath) ?? string.Empty;
            var path = Path.Combine(folder, DownloaderProfilesRelativePath);
            if (!File.Exists(path))
                return new VideoCodecManager(new ProfilesXML());
            using (var stream = File.OpenRead(path))
            {
                // An XML that does not match ProfilesXML makes Deserialize throw, and nothing here
                // catches it.
                return new VideoCodecManager((ProfilesXML)new XmlSerializer(typeof(ProfilesXML)).Deserialize(stream));
            }
        }
    }
}
