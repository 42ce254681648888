/*
 * Exposes the codec manager plus the codec profiles and preset lists, each dictionary keyed by
 * string, that converter code reads.
 */
using System.Collections.Generic;
using VideoDownloader.Common.CodecProfiles;
using VideoDownloader.Common.Presets;
namespace VideoDownloader.Model.Conversion
{
    public interface IConverterSettings
	{
		IVideoCodecManager CodecManager { get; set; }
		Dictionary<string, VideoCodecProfile> CodecProfiles { get; }
		Dictionary<string, List<Preset>> Presets { get; }
	}
}
