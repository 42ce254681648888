/*
 * Builds a single shared settings object that holds the available codec profiles and the preset
 * groups read from an XML file. On first use the nested holder class runs LoadConverterSettings,
 * which takes codec profiles from VideoCodecManager keyed by GUID and only then loads presets,
 * because preset filtering checks against those keys. Presets are read from a file found relative
 * to the directory of the assembly that contains ProfilesXML. They are filtered and normalized,
 * then grouped by list name. A missing file yields no presets, and serializer or parse failures
 * are logged and replaced by an empty ProfilesXML.
 */
using System;
using System.Linq;
using System.IO;
using System.Reflection;
using System.Collections.Generic;
using System.Xml.Serialization;
using VideoDownloader.Common.CodecProfiles;
using VideoDownloader.Common.Presets;
using NLog;

namespace VideoDownloader.Model.Conversion
{
    public class ConverterSettings : IConverterSettings
    {
        private ConverterSettings() { }

        /// <summary>
        /// The nested class's static field initializer calls LoadConverterSettings, and the runtime
        /// performs type initialization once, so every caller gets the same instance.
        /// </summary>
        public static IConverterSettings Instance { get { return SingletonNested.Instance; } }

        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        public const string AudioCodecMP3 = "libmp3lame";

        public IVideoCodecManager CodecManager { get; set; }

        private static IConverterSettings LoadConverterSettings()
        {
            // Profiles are assigned first because LoadPresets, called on the next line, removes
            // presets whose video codec profile is not among their keys.
            var settings = new ConverterSettings()
            {
                CodecManager = VideoCodecManager.Instance,
                _codecProfiles = GetCodecProfiles()
            };
            settings._codecPresets = LoadPresets(settings._codecProfiles);
            return settings;
        }

        public Dictionary<string, VideoCodecProfile> CodecProfiles { get { return _codecProfiles; } }

        public Dictionary<string, List<Preset>> Presets { get { return _codecPresets; } }

        private Dictionary<string, List<Preset>> _codecPresets;
        private Dictionary<string, VideoCodecProfile> _codecProfiles;

        private static Dictionary<string, VideoCodecProfile> GetCodecProfiles()
        {
            var codecProfiles = new Dictionary<string, VideoCodecProfile>();
            // Where is evaluated lazily during the foreach, so each Add happens before the next
            // item is tested; with a duplicate GUID the first profile is kept and later ones are
            // skipped instead of making Add throw.
            foreach (var codecProfile in VideoCodecManager.Instance.VideoCodecProfiles.Where(codecProfile => !codecProfiles.ContainsKey(codecProfile.GUID)))
            {
                codecProfiles.Add(codecProfile.GUID, codecProfile);
            }

            return codecProfiles;
        }

        private static Dictionary<string, List<Preset>> LoadPresets(Dictionary<string, VideoCodecProfile> profiles)
        {
            var lists = new Dictionary<string, List<Preset>>();
            // CodeBase is a URI, so the directory name still carries the file: scheme prefix; the
            // replacements strip it to leave a plain local directory.
            string path = Path.GetDirectoryName(Assembly.GetAssembly(typeof(ProfilesXML)).CodeBase);
            if (path != null) path = path.Replace(@"file:\", "").Replace("file:", "");

            string downloaderProfilesPath;
            if (path != null)
                downloaderProfilesPath = Path.Combine(path, VideoCodecManager.DownloaderProfilesRelativePath);
            else
                return new Dictionary<string, List<Preset>>();

            // With no presets file the result is an empty dictionary rather than an exception.
            if (!File.Exists(downloaderProfilesPath))
                return new Dictionary<string, List<Preset>>();

            var profilesXML = LoadProfilesXML(downloaderProfilesPath);

            foreach (var profilesList in profilesXML.Profiles)
            {
                // Removals decrement i so the element that shifts into the freed slot is visited
                // next. Every kept preset gets its group's name.
                for (int i = 0; i < profilesList.Presets.Count; i++)
                {
                    profilesList.Presets[i].GroupName = profilesList.Name;
                    if (profilesList.Presets[i].Video != null)
                    {
                        // A video section without a codec profile is dropped while the preset is
                        // kept as audio-only; a codec profile that is not among the known keys
                        // removes the whole preset, and continue skips the remaining checks for
                        // it.
                        if (profilesList.Presets[i].Video.CodecProfile == null)
                            profilesList.Presets[i].Video = null;
                        else if (!profiles.Keys.Contains(profilesList.Presets[i].Video.CodecProfile))
                        {
                            profilesList.Presets.RemoveAt(i);
                            i--;
                            continue;
                        }
                    }

                    if (profilesList.Presets[i].Audio != null && profilesList.Presets[i].Audio.CodecSTR == null)
                        profilesList.Presets[i].Audio = null;

                    // A preset needs at least one of Extension or Format; the missing one is
                    // copied from the other, so Extension "" with Format "mp4" ends with both set
                    // to "mp4".
                    if (profilesList.Presets[i].FormatFile == null ||
                        (string.IsNullOrWhiteSpace(profilesList.Presets[i].FormatFile.Extension) &&
                        string.IsNullOrWhiteSpace(profilesList.Presets[i].FormatFile.Format)))
                    {
                        profilesList.Presets.RemoveAt(i);
                        i--;
                    }
                    else
                    {
                        if (string.IsNullOrWhiteSpace(profilesList.Presets[i].FormatFile.Extension))
                        {
                            profilesList.Presets[i].FormatFile.Extension = profilesList.Presets[i].FormatFile.Format;
                        }
                        if (string.IsNullOrWhiteSpace(profilesList.Presets[i].FormatFile.Format))
                        {
                            profilesList.Presets[i].FormatFile.Format = profilesList.Presets[i].FormatFile.Extension;
                        }
                    }
                }

                // Lists that share a name are merged into one entry; the first list's Presets
                // object becomes the dictionary value and later lists are appended to it.
                if (lists.Keys.Contains(profilesList.Name))
                    lists[profilesList.Name].AddRange(profilesList.Presets);
                else
                    lists.Add(profilesList.Name, profilesList.Presets);
            }
            return lists;
        }

        private static ProfilesXML LoadProfilesXML(string profilesXMLPath)
        {
            ProfilesXML profilesXML;
            XmlSerializer serializer = null;
            try
            {
                // If the serializer cannot be built, an empty ProfilesXML is returned. File.Open
                // below is outside any try, so failures to open the file propagate to the caller.
                serializer = new XmlSerializer(typeof(ProfilesXML));
                // Unknown nodes and attributes are only logged; deserialization continues and
                // ignores them.
                serializer.UnknownNode += SerializerUnknownNode;
                serializer.UnknownAttribute += SerializerUnknownAttribute;
            }
            catch (Exception exc)
            {
                Logger.WarnException("Xml serializer constructor exception", exc);
                return new ProfilesXML();
            }

            using (var fileStream = File.Open(profilesXMLPath, FileMode.Open, FileAccess.Read))
            {
                try
                {
                    profilesXML = (ProfilesXML)serializer.Deserialize(fileStream);
                }
                catch (Exception exc)
                {
                    Logger.WarnException("Profiles deserialization failed", exc);
                    profilesXML = new ProfilesXML();
                }
            }

            return profilesXML;
        }

        private static void SerializerUnknownAttribute(object sender, XmlAttributeEventArgs e)
        {
            Logger.Error("Profile loading failed. XML Deserialilzation error. Unknown attribute");
        }

        private static void SerializerUnknownNode(object sender, XmlNodeEventArgs e)
        {
            Logger.Error("Profile loading failed. XML Deserialilzation error. Unknown node");
        }

        private static class SingletonNested
        {
            internal static IConverterSettings Instance = LoadConverterSettings();
        }
    }
}
