/*
 * Works out the encoding parameters for a conversion: video bitrate, frame size and frame rate,
 * and audio channels, sample rate, sample size and bitrate. It also looks up presets and builds
 * output file metadata. Most values follow one order of preference: an explicit positive preset
 * value, then the input stream's value, then a fixed default. The choice is then snapped to what
 * the codec allows through OutputValue, SetMultiple or the private OutputFrameRate. The audio
 * methods share one static AudioProfile, and OutputFormatAudio chains them, feeding each result
 * into the next.
 */
namespace VideoDownloader.Model.Conversion
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.InteropServices;
    using Common;
    using Common.CodecProfiles;
    using Common.Presets;
    using AlvaLin;
    using FMMediaFormatsLib;
    using NLog;
    using Preset = Common.Presets.Preset;
    using FMProfileManager;

    public class ConverterUtils : IConverterUtils
    {
        /// <summary>
        /// Shared by every audio method. Each method that filters it calls SetDefaultProperties
        /// before setting its fields, so settings left by an earlier call are not carried into its
        /// query.
        /// </summary>
        private static readonly AudioProfile AudioProfileManager = new AudioProfile();

        /// <summary>
        /// The logger.
        /// </summary>
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Uses the preset's bitrate when it is positive, otherwise a codec-specific formula. It
        /// then raises the result to at least MinVideoBitrate and the preset minimum, and last caps
        /// it at a positive codec MaxBitrate, so the cap wins over both floors.
        /// </summary>
        public int OutputVideoBitrate(Preset preset, VideoCodecProfile profile, int width, int height, double framerate, QualityInfo info)
        {
            int bitsPerPixelPerSecond = 2;
            // Stays -1 only when the preset gives no bitrate and no codec is found; the floor
            // applied below then replaces it.
            int result = -1;

            int minBitrate = this.MinVideoBitrate(width, height, framerate);
            VideoCodec videoCodec = ConverterSettings.Instance.CodecManager.VideoCodecByCodecSTR(profile.VideoCodecPreset(false, 1).CodecSTR);
            
            if (preset.Video.Bitrate.Value > 0)
            {
                result = preset.Video.Bitrate.Value;
            }
            else if (videoCodec != null)
            {
                switch (videoCodec.BitrateFormulaNum)
                {
                    case 0:
                        // Formula 0 scales with area: 640x480 at 30 fps gives 307200 * 2 * 0.07 *
                        // 30 = 1,290,240.
                        result = (int)(width * height * bitsPerPixelPerSecond * 0.07 * framerate);
                        break;
                    case 1:
                        // Formula 1 scales with the frame diagonal and the square root of
                        // framerate/24: 1280x720 at 24 fps gives about 1468.6 * 2000, roughly
                        // 2,937,200.
                        result = (int)(Math.Sqrt(width * width + height * height) * 2000 * Math.Sqrt(framerate / 24));
                        break;
                    // Any other formula number falls back to the same diagonal formula as case 1.
                    default:
                        result = (int)(Math.Sqrt(width * width + height * height) * 2000 * Math.Sqrt(framerate / 24));
                        break;
                }
            }
                    
            result = Math.Max(Math.Max(minBitrate, preset.Video.Bitrate.Min), result);

            if (videoCodec != null && videoCodec.MaxBitrate > 0)
            {
                result = Math.Min(videoCodec.MaxBitrate, result);
            }
            
            return result;
        }

        /// <summary>
        /// Takes the preset bitrate or an estimate from channel count and sample rate. Codecs that
        /// accept any bitrate get that value unchanged; others get the nearest bitrate from the
        /// profile's allowed list within the preset's bounds.
        /// </summary>
        public int OutputAudioBitrate(Preset preset, int channels, int sampleRate, int sampleSize)
        {
            if (preset.Audio == null)
            {
                return 0;
            }

            // Channel counts of 6 and 8 are weighted less than linearly; any count other than 1,
            // 2, 6 or 8 keeps the weight 1.
            int channelsFactor = 1;
            switch (channels)
            {
                case 1:
                    channelsFactor = 1;
                    break;
                case 2:
                    channelsFactor = 2;
                    break;
                case 6:
                    channelsFactor = 4;
                    break;
                case 8:
                    channelsFactor = 5;
                    break;
            }

            int result;
            if (preset.Audio.Bitrate.Value > 0)
            {
                result = preset.Audio.Bitrate.Value;
            }
            else
            {
                // Example: stereo at 44100 Hz gives 2 * 2.5 * 44100 = 220,500.
                result = (int)(channelsFactor * 2.5 * sampleRate);
            }

            // This early return skips profile filtering, and with it the preset's Min and Max
            // bitrate bounds.
            if (AudioProfileManager.isAnyBitrate(preset.Audio.CodecSTR))
            {
                return result;
            }

            // Order matters: reset to defaults, set format, group, codec, channels, rate and
            // sample size, call SetFilter, and only then read GetBytesPerSec.
            AudioProfileManager.SetDefaultProperties();
            AudioProfileManager.GUIView = 1;
            AudioProfileManager.Format = preset.FormatFile.Format;
            AudioProfileManager.Group = preset.GroupName.ToUpper();
            AudioProfileManager.CodecsGUID = preset.Audio.CodecSTR;
            AudioProfileManager.Channels = (byte)channels;
            AudioProfileManager.SamplePerSec = sampleRate;
            AudioProfileManager.BitsPerSample = (byte)sampleSize;
            AudioProfileManager.SetFilter();
            List<int> bitratesPosible = AudioProfileManager.GetBytesPerSec();

            return this.OutputValue(bitratesPosible, result, preset.Audio.Bitrate.Min, preset.Audio.Bitrate.Max);
        }

        /// <summary>
        /// Prefers the preset's channel count, then the input codec's, then 2. The choice is then
        /// snapped to the channel counts the profile allows for this format, group and codec.
        /// </summary>
        public int OutputChannels(Preset preset, FormatCodecAudio inputAudioCodec = null)
        {
            if (preset.Audio == null)
            {
                return 0;
            }

            int result = 2;
            if (preset.Audio.Channels.Value > 0)
            {
                result = preset.Audio.Channels.Value;
            }
            else if (inputAudioCodec != null && inputAudioCodec.Channels > 0)
            {
                result = inputAudioCodec.Channels;
            }

            AudioProfileManager.SetDefaultProperties();
            AudioProfileManager.Format = preset.FormatFile.Format;
            AudioProfileManager.Group = preset.GroupName.ToUpper();
            AudioProfileManager.GUIView = 1;
            AudioProfileManager.CodecsGUID = preset.Audio.CodecSTR;
            AudioProfileManager.SetFilter();
            List<int> channelsPosible = AudioProfileManager.GetChannels().Select(channels => (int)channels).ToList();

            return this.OutputValue(channelsPosible, result, preset.Audio.Channels.Min, preset.Audio.Channels.Max);
        }

        /// <summary>
        /// Prefers the preset's sample rate, then the input's, then 48000, snapped to the rates the
        /// profile allows for this codec. The profile is filtered with the channel count passed in,
        /// so callers choose channels first.
        /// </summary>
        public int OutputSampleRate(Preset preset, FormatCodecAudio inputAudioCodec, int channels)
        {
            if (preset.Audio == null)
            {
                return 0;
            }

            AudioProfileManager.SetDefaultProperties();
            AudioProfileManager.Format = preset.FormatFile.Format;
            AudioProfileManager.Group = preset.GroupName.ToUpper();
            AudioProfileManager.CodecsGUID = preset.Audio.CodecSTR;
            AudioProfileManager.Channels = (byte)channels;
            AudioProfileManager.GUIView = 1;
            AudioProfileManager.SetFilter();
            
            int result = 48000;
            if (preset.Audio.SampleRate.Value > 0)
            {
                result = preset.Audio.SampleRate.Value;
            }
            else if (inputAudioCodec != null && inputAudioCodec.SampleRate > 0)
            {
                result = inputAudioCodec.SampleRate;
            }

            List<int> sampleRatesPosible = AudioProfileManager.GetSamplePerSec();

            return this.OutputValue(sampleRatesPosible, result, preset.Audio.SampleRate.Min, preset.Audio.SampleRate.Max);
        }

        /// <summary>
        /// Prefers the preset's sample size, then the input's sample format converted to bits, then
        /// 16. The result is snapped to the sizes allowed for the given channels and sample rate.
        /// </summary>
        public int OutputSampleSize(Preset preset, FormatCodecAudio inputAudioCodec, int channels, int sampleRate)
        {
            if (preset.Audio == null)
            {
                return 0;
            }

            AudioProfileManager.SetDefaultProperties();
            AudioProfileManager.Format = preset.FormatFile.Format;
            AudioProfileManager.Group = preset.GroupName.ToUpper();
            AudioProfileManager.CodecsGUID = preset.Audio.CodecSTR;
            AudioProfileManager.SamplePerSec = sampleRate;
            AudioProfileManager.Channels = (byte)channels;
            AudioProfileManager.GUIView = 1;
            AudioProfileManager.SetFilter();
            
            int result = 16;
            if (preset.Audio.SampleSize.Value > 0)
            {
                result = preset.Audio.SampleSize.Value;
            }
            else if (inputAudioCodec != null && this.SampleFormatToInt(inputAudioCodec.SampleFormat) > 0)
            {
                result = this.SampleFormatToInt(inputAudioCodec.SampleFormat);
            }

            List<int> sampleSizesPosible = AudioProfileManager.GetBitsPerSample().Select(sampleSize => (int)sampleSize).ToList();

            return this.OutputValue(sampleSizesPosible, result, preset.Audio.SampleSize.Min, preset.Audio.SampleSize.Max);
        }

        /// <summary>
        /// Without a video section the input size passes through unchanged. Otherwise the limits
        /// come from the codec, narrowed by the preset, and each dimension is snapped with
        /// SetMultiple; when only one side is fixed, the other follows the input aspect ratio.
        /// </summary>
        public void OutputWidthHeight(Preset preset, VideoCodecProfile profile, int inputWidth, int inputHeight, out int outputWidth, out int outputHeight)
        {
            if (preset.Video == null)
            {
                outputWidth = inputWidth;
                outputHeight = inputHeight;
                return;
            }

            outputWidth = 0;
            outputHeight = 0;
            
            VideoCodec videoCodec = ConverterSettings.Instance.CodecManager.VideoCodecByCodecSTR(profile.VideoCodecPreset(false, 1).CodecSTR);

            int maxWidth = videoCodec.FrameMultiplicity;
            int maxHeight = videoCodec.FrameMultiplicity;

            // A preset maximum applies only when it is positive and tighter than the codec's;
            // otherwise the codec maximum is used.
            if (0 < preset.Video.FrameRect.Width.Max && preset.Video.FrameRect.Width.Max < videoCodec.MaxWidth)
            {
                maxWidth = preset.Video.FrameRect.Width.Max;
            }
            else
            {
                maxWidth = videoCodec.MaxWidth;
            }

            if (0 < preset.Video.FrameRect.Height.Max && preset.Video.FrameRect.Height.Max < videoCodec.MaxHeight)
            {
                maxHeight = preset.Video.FrameRect.Height.Max;
            }
            else
            {
                maxHeight = videoCodec.MaxHeight;
            }
            
            int minWidth = videoCodec.MinWidth;
            int minHeight = videoCodec.MinHeight;

            // Minimums work the other way: the preset minimum wins only when it is larger than the
            // codec's.
            if (preset.Video.FrameRect.Width.Min > videoCodec.MinWidth)
            {
                minWidth = preset.Video.FrameRect.Width.Min;
            }

            if (preset.Video.FrameRect.Height.Min > videoCodec.MinHeight)
            {
                minHeight = preset.Video.FrameRect.Height.Min;
            }

            if (preset.Video.FrameRect.Width.Value > 0 && preset.Video.FrameRect.Height.Value > 0)
            {
                outputWidth = SetMultiple(preset.Video.FrameRect.Width.Value, videoCodec.FrameMultiplicity, maxWidth, minWidth);
                outputHeight = SetMultiple(preset.Video.FrameRect.Height.Value, videoCodec.FrameMultiplicity, maxHeight, minHeight);
            }
            else if (preset.Video.FrameRect.Width.Value > 0)
            {
                outputWidth = SetMultiple(preset.Video.FrameRect.Width.Value, videoCodec.FrameMultiplicity, maxWidth, minWidth);

                // With a zero input width the height is left at 0, which avoids dividing by zero.
                if (inputWidth > 0)
                {
                    // Example: 1920x1080 input, preset width 640 and multiplicity 16 give 640 *
                    // 1080 / 1920 = 360; 360 % 16 = 8 rounds up to 368.
                    outputHeight = (outputWidth * inputHeight) / inputWidth;
                    outputHeight = SetMultiple(outputHeight, videoCodec.FrameMultiplicity, maxHeight, minHeight);
                }
            }
            else if (preset.Video.FrameRect.Height.Value > 0)
            {
                outputHeight = SetMultiple(preset.Video.FrameRect.Height.Value, videoCodec.FrameMultiplicity, maxHeight, minHeight);

                if (inputHeight > 0)
                {
                    outputWidth = (outputHeight * inputWidth) / inputHeight;
                    outputWidth = SetMultiple(outputWidth, videoCodec.FrameMultiplicity, maxWidth, minWidth);
                }
            }
            else
            {
                // With no preset size, the input width is snapped and the height is rescaled from
                // it.
                outputWidth = SetMultiple(inputWidth, videoCodec.FrameMultiplicity, maxWidth, minWidth);

                if (inputWidth > 0)
                {
                    outputHeight = (outputWidth * inputHeight) / inputWidth;
                    outputHeight = SetMultiple(outputHeight, videoCodec.FrameMultiplicity, maxHeight, minHeight);
                }
            }
        }
        
        /// <summary>
        /// Uses the preset frame rate in place of the input when both its parts are positive, then
        /// picks from the codec's supported rates. An empty list passes the rate through, and a
        /// preset with no video section yields 0/0.
        /// </summary>
        public void OutputFrameRate(Preset preset, VideoCodecProfile profile, FrameRateStruct inputFrameRate, out FrameRateStruct outputFrameRate)
        {
            outputFrameRate = default(FrameRateStruct);

            if (preset.Video == null)
            {
                outputFrameRate.TimeDen = 0;
                outputFrameRate.TimeNum = 0;
                return;
            }

            if (preset.Video.FrameRate.Value.TimeDen > 0 && preset.Video.FrameRate.Value.TimeNum > 0)
            {
                inputFrameRate.TimeDen = preset.Video.FrameRate.Value.TimeDen;
                inputFrameRate.TimeNum = preset.Video.FrameRate.Value.TimeNum;
            }

            IList<FrameRateStruct> frameRatesPosible = ConverterSettings.Instance.CodecManager.VideoCodecByCodecSTR(profile.VideoCodecPreset(false, 0).CodecSTR).FrameRates;

            if (frameRatesPosible.Count != 0)
            {
                outputFrameRate = OutputFrameRate(frameRatesPosible, inputFrameRate, preset.Video.FrameRate.Min, preset.Video.FrameRate.Max);
            }
            else
            {
                outputFrameRate.TimeDen = inputFrameRate.TimeDen;
                outputFrameRate.TimeNum = inputFrameRate.TimeNum;
            }
        }

        /// <summary>
        /// Looks up the preset list by the conversion type's key and finds the entry whose Name
        /// equals its preset name. A blank name, a lookup exception (logged as a warning) or no
        /// match each give a new empty Preset, so the result is never null.
        /// </summary>
        public Preset GetPreset(ConversionType conversionType)
        {
            Preset result;
            string keyPreset = conversionType.GetPresetKey();

            string description = conversionType.GetPresetName();

            if (string.IsNullOrWhiteSpace(description))
            {
                return new Preset();
            }

            try
            {
                 result = ConverterSettings.Instance.Presets[keyPreset].Find(pres => pres.Name == description);
            }
            catch (Exception ex)
            {
                Logger.WarnException("Cannot get preset with selected key and description.", ex);
                result = new Preset();
            }

            return result ?? new Preset();
        }

        /// <summary>
        /// Builds a fresh FormatFile with the preset's container format when not blank and a fixed
        /// comment. Album, artist, author, title, track and year are copied from the source when
        /// one is given. An exception while copying is logged, and the partly filled object is
        /// still returned.
        /// </summary>
        public FormatFile GetFileFormat(FormatFile sourceFormat, Preset preset)
        {
            FormatFile fileFormat = new FormatFile();

            if (!string.IsNullOrWhiteSpace(preset.FormatFile.Format))
            {
                fileFormat.FormatBSTR = preset.FormatFile.Format;
            }

            fileFormat.Comment = "www.vendor.example";

            try
            {
                if (sourceFormat != null)
                {
                    fileFormat.Album = sourceFormat.Album;
                    fileFormat.Artist = sourceFormat.Artist;
                    fileFormat.Author = sourceFormat.Author;
                    fileFormat.Title = sourceFormat.Title;
                    fileFormat.Track = sourceFormat.Track;
                    fileFormat.Year = sourceFormat.Year;
                }
            }
            catch (Exception e)
            {
                Logger.WarnException("Cannot set file format parameters", e);
            }

            return fileFormat;
        }

        /// <summary>
        /// Turns the input codec's time base into a frame rate, with zero parts when there is no
        /// input codec, and passes it through the public OutputFrameRate.
        /// </summary>
        public FrameRateStruct GetCodecFramerate(FormatCodecVideo inputCodecVideo, Preset preset, VideoCodecProfile profile)
        {
            FrameRateStruct inFramerate = default(FrameRateStruct);

            if (inputCodecVideo != null)
            {
                inFramerate.TimeNum = inputCodecVideo.TimeBaseNum;
                inFramerate.TimeDen = inputCodecVideo.TimeBaseDen;
            }

            FrameRateStruct result;
            this.OutputFrameRate(preset, profile, inFramerate, out result);
            return result;
        }

        /// <summary>
        /// Walks the candidates in the order FrameRateComparer sorts them, starting from the first.
        /// Candidates below minValue reset the result to the original rate. The walk stops at the
        /// first candidate above a positive maxValue, or after taking an exact match or the first
        /// candidate faster than the original. Example: sorted 24, 25, 30 with original 25 takes
        /// 24, then 25, and stops on the match.
        /// </summary>
        private static FrameRateStruct OutputFrameRate(IList<FrameRateStruct> possibleValues, FrameRateStruct origValue, double minValue = 0d, double maxValue = 0d)
        {
            if (possibleValues == null)
            {
                return origValue;
            }

            if (possibleValues.Count == 0)
            {
                return origValue;
            }

            // Sorting a copy leaves the caller's list in its original order.
            List<FrameRateStruct> possibleValuesList = new List<FrameRateStruct>(possibleValues);
            FrameRateComparer comparer = new FrameRateComparer();
            possibleValuesList.Sort(comparer);
            
            FrameRateStruct result = new FrameRateStruct
                                         {
                                            TimeDen = possibleValuesList.First().TimeDen,
                                            TimeNum = possibleValuesList.First().TimeNum
                                          };

            for (int i = 0; i < possibleValuesList.Count; i++)
            {
                if (possibleValuesList[i].Quotient < minValue)
                {
                    result.TimeDen = origValue.TimeDen;
                    result.TimeNum = origValue.TimeNum;
                    continue;
                }

                if (possibleValuesList[i].Quotient > maxValue && maxValue > 0d)
                {
                    break;
                }

                result.TimeDen = possibleValuesList[i].TimeDen;
                result.TimeNum = possibleValuesList[i].TimeNum;

                if (possibleValuesList[i].TimeDen == origValue.TimeDen && possibleValuesList[i].TimeNum == origValue.TimeNum)
                {
                    break;
                }

                if (possibleValuesList[i].Quotient > origValue.Quotient)
                {
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Returns null unless there is both an input audio format and a preset audio section. The
        /// codec comes from the preset, else the input's codec ID, else MP3. Channels, sample rate,
        /// sample size and bitrate are then chosen in that order, because each later choice is
        /// filtered by the earlier ones.
        /// </summary>
        public FormatCodecAudio OutputFormatAudio(Preset preset, FormatCodecAudio inputFormatAudio)
        {
            FormatCodecAudio outputFormatAudio = null;

            if (inputFormatAudio != null && preset.Audio != null)
            {
                outputFormatAudio = new FormatCodecAudio();

                if (!string.IsNullOrEmpty(preset.Audio.CodecSTR))
                {
                    outputFormatAudio.CodecBSTR = preset.Audio.CodecSTR;
                }
                else if (inputFormatAudio.AVCodecID != CodecID.CODEC_ID_NONE)
                {
                    outputFormatAudio.AVCodecID = inputFormatAudio.AVCodecID;
                }
                else
                {
                    outputFormatAudio.CodecBSTR = ConverterSettings.AudioCodecMP3;
                }

                outputFormatAudio.Channels = this.OutputChannels(preset, inputFormatAudio);
                outputFormatAudio.SampleRate = this.OutputSampleRate(preset, inputFormatAudio, outputFormatAudio.Channels);
                // The chosen bit count becomes an FM sample format and is turned back into bits
                // for the bitrate step. Sizes other than 8, 16, 24 or 32 become FM_SAMPLE_FMT_NONE
                // and then 0.
                outputFormatAudio.SampleFormat = this.IntToFMSampleFormat(this.OutputSampleSize(preset, inputFormatAudio, outputFormatAudio.Channels, outputFormatAudio.SampleRate));
                outputFormatAudio.Bitrate = this.OutputAudioBitrate(
                    preset,
                    outputFormatAudio.Channels,
                    outputFormatAudio.SampleRate,
                    this.SampleFormatToInt(outputFormatAudio.SampleFormat));
            }
            return outputFormatAudio;
        }
        
        /// <summary>
        /// Maps sample formats to bit counts, with the float format mapped to 24. Any other format
        /// gives 0, which OutputSampleSize treats as unknown and skips.
        /// </summary>
        public int SampleFormatToInt(FM_SampleFormat sampleFormat)
        {
            switch (sampleFormat)
            {
                case FM_SampleFormat.FM_SAMPLE_FMT_U8:
                    return 8;
                case FM_SampleFormat.FM_SAMPLE_FMT_S16:
                    return 16;
                case FM_SampleFormat.FM_SAMPLE_FMT_FLT:
                    return 24;
                case FM_SampleFormat.FM_SAMPLE_FMT_S32:
                    return 32;
                default:
                    return 0;
            }
        }

        public int SampleFormatToInt(SampleFormat sampleFormat)
        {
            switch (sampleFormat)
            {
                case SampleFormat.U8:
                    return 8;
                case SampleFormat.S16:
                    return 16;
                case SampleFormat.Flt:
                    return 24;
                case SampleFormat.S32:
                    return 32;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Inverse of SampleFormatToInt; unlisted sizes map to FM_SAMPLE_FMT_NONE here and to
        /// (SampleFormat)(-1) in IntToSampleFormat.
        /// </summary>
        public FM_SampleFormat IntToFMSampleFormat(int sampleSize)
        {
            switch (sampleSize)
            {
                case 8:
                    return FM_SampleFormat.FM_SAMPLE_FMT_U8;
                case 16:
                    return FM_SampleFormat.FM_SAMPLE_FMT_S16;
                case 24:
                    return FM_SampleFormat.FM_SAMPLE_FMT_FLT;
                case 32:
                    return FM_SampleFormat.FM_SAMPLE_FMT_S32;
                default:
                    return FM_SampleFormat.FM_SAMPLE_FMT_NONE;
            }
        }

        public SampleFormat IntToSampleFormat(int sampleSize)
        {
            switch (sampleSize)
            {
                case 8:
                    return SampleFormat.U8;
                case 16:
                    return SampleFormat.S16;
                case 24:
                    return SampleFormat.Flt;
                case 32:
                    return SampleFormat.S32;
                default:
                    return (SampleFormat)(-1);
            }
        }

        /// <summary>
        /// Computes a floor bitrate from a quadratic in the square root of the frame area, scaled
        /// by a frame-rate factor that equals 1 at 30 fps.
        /// </summary>
        private int MinVideoBitrate(int width, int height, double framerate)
        {
            double size = Math.Sqrt(width * height);

            // Example: 640x480 gives a size of about 554.3, so 0.000994186 * 307200 + 0.195 *
            // 554.3 is about 413.5, times 1000 is roughly 413,490.
            double result = (0.000994186435778 * size * size + 0.19499989879073 * size + 0) * 1000;
            int bitrate = (int)result;

            // The factor is 1 - ((fps - 30) / 30)^2 below 30 and 1 + ((fps - 30) / 30)^2 above: 15
            // fps gives 0.75 times, 60 fps gives twice, and 0 fps gives 0.
            if (framerate < 30)
            {
                bitrate = (int)((1 - Math.Pow((framerate - 30) / 30, 2)) * result);
            }
            else if (framerate > 30)
            {
                bitrate = (int)((1 + Math.Pow((framerate - 30) / 30, 2)) * result);
            }

            return bitrate;
        }

        /// <summary>
        /// Clamps origValue into [minValue, maxValue], with maxValue applied only when positive. It
        /// then returns the smallest allowed value not below that, provided it respects a positive
        /// maxValue. Example: allowed 8000, 22050, 44100 and 48000 with 32000 and no bounds gives
        /// 44100.
        /// </summary>
        private int OutputValue(List<int> possibleValues, int origValue, int minValue = 0, int maxValue = 0)
        {
            if (origValue < minValue)
            {
                origValue = minValue;
            }

            if (origValue > maxValue && maxValue > 0)
            {
                origValue = maxValue;
            }

            if (possibleValues == null)
            {
                return origValue;
            }

            if (possibleValues.Count == 0)
            {
                return origValue;
            }

            List<int> possibleValuesList = new List<int>(possibleValues);
            possibleValuesList.Sort();

            foreach (int t in possibleValuesList)
            {
                if (t >= origValue)
                {
                    if (t <= maxValue || maxValue <= 0)
                    {
                        return t;
                    } 
                }    
            }

            // When no allowed value fits, the largest is returned if it is below minValue or the
            // target: 96000 against a list ending at 48000 gives 48000. Otherwise the smallest is
            // returned if even it exceeds maxValue, else the largest.
            if (possibleValuesList.Last() < minValue || possibleValuesList.Last() < origValue)
            {
                return possibleValuesList.Last();
            }

            if (possibleValuesList.First() > maxValue)
            {
                return possibleValuesList.First();
            }

            return possibleValuesList.Last();
        }

        /// <summary>
        /// Clamps inputValue to a positive maxValue and then to a positive minValue, so minValue
        /// wins when the two conflict. It then rounds to the nearest multiple of multiplicity,
        /// rounding up when the remainder is at least half. A multiplicity of 0 makes the %
        /// operator throw DivideByZeroException.
        /// </summary>
        private static int SetMultiple(int inputValue, int multiplicity, int maxValue = 0, int minValue = 0)
        {
            if (0 < maxValue && maxValue < inputValue)
            {
                inputValue = maxValue;
            }

            if (0 < minValue && minValue > inputValue)
            {
                inputValue = minValue;
            }

            if (inputValue % multiplicity == 0)
            {
                return inputValue;
            }

            int outputValue;

            // Example with multiplicity 16: 1366 has remainder 6 and rounds down to 1360, while
            // 1000 has remainder 8 and rounds up to 1008.
            if (inputValue % multiplicity >= multiplicity / 2)
            {
                outputValue = inputValue + multiplicity - (inputValue % multiplicity);

                // Rounding up past a positive maximum falls back to the largest multiple not above
                // it.
                if (outputValue > maxValue && maxValue > 0)
                {
                    outputValue = maxValue - (maxValue % multiplicity);
                }
            }
            else
            {
                outputValue = inputValue - (inputValue % multiplicity);

                // Rounding down below a positive minimum moves to minValue + multiplicity -
                // minValue % multiplicity; a minimum of 100 with multiplicity 16 gives 112.
                if (outputValue < minValue && minValue > 0)
                {
                    outputValue = minValue + multiplicity - (minValue % multiplicity);
                }
            }

            return outputValue;
        }
    }
}
