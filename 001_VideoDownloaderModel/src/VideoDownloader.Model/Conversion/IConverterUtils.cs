/*
 * Declares the helpers that derive output encoding parameters (bitrates, frame rate, dimensions,
 * channels, sample size, audio and file format) from a Preset, an optional VideoCodecProfile and
 * the input's properties.
 */
using VideoDownloader.Common.CodecProfiles;
using VideoDownloader.Common.Presets;
using AlvaLin;
using FMMediaFormatsLib;

namespace VideoDownloader.Model.Conversion
{
	public interface IConverterUtils
	{
		int OutputVideoBitrate(Preset preset, VideoCodecProfile profile, int width, int height, double framerate, QualityInfo info);
		int OutputAudioBitrate(Preset preset, int channels, int sampleRate, int sampleSize);
		Preset GetPreset(ConversionType conversionType);
		FormatFile GetFileFormat(FormatFile sourceFormat, Preset preset);
		FrameRateStruct GetCodecFramerate(FormatCodecVideo inputCodecVideo, Preset preset, VideoCodecProfile profile);
		/// <summary>
		/// The input codec defaults to null, so callers may ask for a channel count from the preset
		/// alone.
		/// </summary>
		int OutputChannels(Preset preset, FormatCodecAudio inputAudioCodec = null);
		int OutputSampleSize(Preset preset, FormatCodecAudio inputAudioCodec, int channels, int sampleRate);
		/// <summary>
		/// Returns both dimensions through the out parameters instead of a return value.
		/// </summary>
		void OutputWidthHeight(Preset preset, VideoCodecProfile profile, int inputWidth, int inputHeight, out int outputWidth, out int outputHeight);
		FormatCodecAudio OutputFormatAudio(Preset preset, FormatCodecAudio inputFormatAudio);
		/// <summary>
		/// Two overloads turn either sample-format enum into an integer size, and the two methods
		/// below map an integer back.
		/// </summary>
		int SampleFormatToInt(FM_SampleFormat sampleFormat);
		int SampleFormatToInt(SampleFormat sampleFormat);
		FM_SampleFormat IntToFMSampleFormat(int sampleSize);
		SampleFormat IntToSampleFormat(int sampleSize);
	}
}
