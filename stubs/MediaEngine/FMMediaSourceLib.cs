// Stand-in for the maker's native media engine (FMMediaSourceLib): media sources that the converter reads. A file
// source is opened with Debian's ffprobe, which gives its container, tracks, codecs and duration; the other sources
// (track reader, join, still image, silence) only describe what VideoConverter hands to ffmpeg.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using AlvaLin;
using FMMediaFormatsLib;

namespace FMMediaSourceLib
{
    public interface IMediaSource
    {
        void Close();
    }

    public interface IMediaSourceContainer : IMediaSourceStreams
    {
    }

    public class MediaSourceFile : IMediaSourceFile
    {
        private static readonly Dictionary<string, CodecID> CodecIds = new Dictionary<string, CodecID>
        {
            { "h264", CodecID.FM_CODEC_ID_H264 }, { "mpeg4", CodecID.FM_CODEC_ID_MPEG4 }, { "flv1", CodecID.FM_CODEC_ID_FLV1 },
            { "h263", CodecID.FM_CODEC_ID_H263 }, { "aac", CodecID.FM_CODEC_ID_AAC }, { "mp3", CodecID.FM_CODEC_ID_MP3 },
            { "amr_nb", CodecID.FM_CODEC_ID_AMR_NB }, { "amr_wb", CodecID.FM_CODEC_ID_AMR_WB }
        };

        private FormatFile _format;
        private FormatCodecVideo _video;
        private FormatCodecAudio _audio;

        public string FileName { get; private set; }

        /// <summary>Duration in microseconds</summary>
        public long DurationOriginal { get; private set; }

        /// <summary>Opens the file: 0 when ffprobe reads it, 1 otherwise</summary>
        public int Open(string FileName)
        {
            Close();
            var values = Probe(FileName);
            if (values == null || !values.ContainsKey("format.format_name"))
                return 1;
            this.FileName = FileName;
            string title;
            values.TryGetValue("format.tags.title", out title);
            _format = new FormatFile { FormatBSTR = values["format.format_name"].Split(',')[0], Title = title };
            DurationOriginal = (long)(ToDouble(values, "format.duration") * 1000000);
            for (var index = 0; values.ContainsKey(Key(index, "codec_type")); index++)
            {
                var codecName = Get(values, Key(index, "codec_name"));
                CodecID codecId;
                CodecIds.TryGetValue(codecName, out codecId);
                if (values[Key(index, "codec_type")] == "video" && _video == null)
                {
                    var rate = Get(values, Key(index, "r_frame_rate")).Split('/');
                    int num, den;
                    _video = new FormatCodecVideo
                    {
                        CodecBSTR = codecName,
                        CodecID = (int)codecId,
                        Width = (int)ToDouble(values, Key(index, "width")),
                        Height = (int)ToDouble(values, Key(index, "height")),
                        Bitrate = (int)ToDouble(values, Key(index, "bit_rate")),
                        TimeBaseDen = rate.Length == 2 && int.TryParse(rate[0], out den) ? den : 25,
                        TimeBaseNum = rate.Length == 2 && int.TryParse(rate[1], out num) ? num : 1,
                        AspectX = 1,
                        AspectY = 1,
                        Type = 0
                    };
                    _video.FrameRate = _video.TimeBaseNum == 0 ? 0 : (double)_video.TimeBaseDen / _video.TimeBaseNum;
                }
                else if (values[Key(index, "codec_type")] == "audio" && _audio == null)
                {
                    _audio = new FormatCodecAudio
                    {
                        CodecBSTR = codecName,
                        AVCodecID = codecId,
                        Channels = (int)ToDouble(values, Key(index, "channels")),
                        SampleRate = (int)ToDouble(values, Key(index, "sample_rate")),
                        Bitrate = (int)ToDouble(values, Key(index, "bit_rate")),
                        SampleFormat = FM_SampleFormat.FM_SAMPLE_FMT_S16,
                        Type = 1
                    };
                }
            }
            return 0;
        }

        public object GetFormat()
        {
            return _format;
        }

        public object GetTrackCodecFormat(int TrackType, int TrackIndex)
        {
            if (TrackIndex != 0)
                return null;
            return TrackType == 0 ? (object)_video : _audio;
        }

        public void Close()
        {
            FileName = null;
            _format = null;
            _video = null;
            _audio = null;
            DurationOriginal = 0;
        }

        private static string Key(int index, string name)
        {
            return "streams.stream." + index + "." + name;
        }

        private static string Get(Dictionary<string, string> values, string key)
        {
            string value;
            return values.TryGetValue(key, out value) ? value : string.Empty;
        }

        private static double ToDouble(Dictionary<string, string> values, string key)
        {
            double value;
            return double.TryParse(Get(values, key), NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : 0;
        }

        private static Dictionary<string, string> Probe(string fileName)
        {
            try
            {
                var info = new ProcessStartInfo("ffprobe", string.Format(
                    "-v error -show_entries format=format_name,duration:format_tags=title:stream=codec_type,codec_name,width,height,bit_rate,sample_rate,channels,r_frame_rate -of flat \"{0}\"", fileName))
                {
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true,
                    CreateNoWindow = true
                };
                using (var process = Process.Start(info))
                {
                    var output = process.StandardOutput.ReadToEnd();
                    process.StandardError.ReadToEnd();
                    process.WaitForExit();
                    if (process.ExitCode != 0)
                        return null;
                    var values = new Dictionary<string, string>();
                    foreach (var line in output.Split('\n'))
                    {
                        var equals = line.IndexOf('=');
                        if (equals > 0)
                            values[line.Substring(0, equals)] = line.Substring(equals + 1).Trim().Trim('"');
                    }
                    return values;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }
    }

    /// <summary>
    /// Takes each track from another source
    /// </summary>
    public class MediaSourceSyncReader : IMediaSourceSyncReader
    {
        private readonly Dictionary<int, KeyValuePair<object, int>> _tracks = new Dictionary<int, KeyValuePair<object, int>>();

        public void AddTrack(int TrackType, int TrackNumber, object pSource, int SourceTrackNumber)
        {
            _tracks[TrackType * 100 + TrackNumber] = new KeyValuePair<object, int>(pSource, SourceTrackNumber);
        }

        public void GetTrack(int TrackType, int TrackNumber, out object ppSource, out int pSourceTrackNumber)
        {
            KeyValuePair<object, int> track;
            _tracks.TryGetValue(TrackType * 100 + TrackNumber, out track);
            ppSource = track.Key;
            pSourceTrackNumber = track.Value;
        }

        public object GetTrackCodecFormat(int TrackType, int TrackIndex)
        {
            object source;
            int sourceTrack;
            GetTrack(TrackType, TrackIndex, out source, out sourceTrack);
            var streams = source as IMediaSourceStreams;
            return streams == null ? null : streams.GetTrackCodecFormat(TrackType, sourceTrack);
        }

        public void Close()
        {
            _tracks.Clear();
        }
    }

    /// <summary>
    /// Silence of the given duration
    /// </summary>
    public class MediaSourceAudioSilence : IMediaSourceStreams
    {
        /// <summary>Duration in microseconds</summary>
        public long DurationOriginal { get; set; }

        public object GetTrackCodecFormat(int TrackType, int TrackIndex)
        {
            return TrackType == 1 ? new FormatCodecAudio { CodecBSTR = "pcm_s16le", Channels = 2, SampleRate = 44100 } : null;
        }

        public void Close()
        {
        }
    }

    /// <summary>
    /// A still image shown for the given duration
    /// </summary>
    public class MediaSourceImage : IMediaSourceStreams
    {
        public string FileName { get; private set; }

        /// <summary>Duration in microseconds</summary>
        public long DurationOriginal { get; set; }

        public int Width { get; private set; }

        public int Height { get; private set; }

        /// <summary>Opens the image; the native engine took Windows paths, so backslashes separate folders</summary>
        public int Open(string fileName)
        {
            FileName = System.IO.Path.GetFullPath(fileName.Replace('\\', System.IO.Path.DirectorySeparatorChar));
            return System.IO.File.Exists(FileName) ? 0 : 1;
        }

        public void SetSizeBySampleAspect(int width, int height, int sampleAspectX, int sampleAspectY)
        {
            Width = width * sampleAspectX / Math.Max(1, sampleAspectY);
            Height = height;
        }

        public object GetTrackCodecFormat(int TrackType, int TrackIndex)
        {
            return TrackType == 0 ? new FormatCodecVideo { Width = Width, Height = Height } : null;
        }

        public void Close()
        {
        }
    }

    /// <summary>
    /// Sources played one after another
    /// </summary>
    public class MediaSourceJoin : IMediaSourceStreams
    {
        private readonly List<object> _parts = new List<object>();

        public IList<object> Parts
        {
            get { return _parts; }
        }

        public void Add(object source, FM_TRANSITION transition, int transitionDuration)
        {
            _parts.Add(source);
        }

        /// <summary>The format of the longest part, that is the source among the additions</summary>
        public object GetTrackCodecFormat(int TrackType, int TrackIndex)
        {
            foreach (var part in _parts)
            {
                var file = part as IMediaSourceFile;
                if (file != null)
                    return file.GetTrackCodecFormat(TrackType, TrackIndex);
            }
            return null;
        }

        public void Close()
        {
            _parts.Clear();
        }
    }
}
