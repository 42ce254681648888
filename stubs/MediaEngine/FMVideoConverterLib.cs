// Stand-in for the maker's native converter (FMVideoConverterLib.VideoConverter): it turns the source, the file
// format and the track formats that the library set into an ffmpeg command (Debian's ffmpeg) and runs it in the
// background. Progress rises from 0 to 99 while ffmpeg works and reads -1 when it has ended; a failed conversion
// leaves no output file. Pause and Resume stop and continue the ffmpeg process.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using FMMediaFormatsLib;
using FMMediaSourceLib;

namespace FMVideoConverterLib
{
    public class VideoConverter
    {
        private object _source;
        private FormatFile _fileFormat;
        private FormatCodecVideo _videoFormat;
        private FormatCodecAudio _audioFormat;
        private string _tempDirectory;
        private Process _process;
        private long _durationMicroseconds;
        private volatile int _progress;

        public int Progress
        {
            get { return _progress; }
        }

        public void SetSource(object mediaSource)
        {
            _source = mediaSource;
        }

        public void SetFileFormat(object fileFormat)
        {
            _fileFormat = fileFormat as FormatFile;
        }

        public void SetTrackFormat(int trackType, int trackIndex, object codecFormat)
        {
            if (trackType == 0)
                _videoFormat = codecFormat as FormatCodecVideo;
            else
                _audioFormat = codecFormat as FormatCodecAudio;
        }

        public void SetTempDirectory(string path)
        {
            _tempDirectory = path;
        }

        /// <summary>Starts the conversion into the file: 0 when ffmpeg started</summary>
        public int Save(string fileName)
        {
            try
            {
                var arguments = BuildArguments(fileName);
                var info = new ProcessStartInfo("ffmpeg", arguments)
                {
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true,
                    CreateNoWindow = true,
                    WorkingDirectory = _tempDirectory ?? Path.GetTempPath()
                };
                _progress = 0;
                _process = new Process { StartInfo = info, EnableRaisingEvents = true };
                _process.OutputDataReceived += (sender, e) => ReadProgress(e.Data);
                _process.ErrorDataReceived += (sender, e) => { };
                _process.Exited += (sender, e) => Ended(fileName);
                _process.Start();
                _process.BeginOutputReadLine();
                _process.BeginErrorReadLine();
                return 0;
            }
            catch (Exception)
            {
                return 1;
            }
        }

        public void Pause()
        {
            Signal("STOP");
        }

        public void Resume()
        {
            Signal("CONT");
        }

        public void Close()
        {
            var process = _process;
            _process = null;
            if (process == null)
                return;
            try
            {
                if (!process.HasExited)
                {
                    Signal(process, "CONT");
                    process.Kill();
                }
            }
            catch (InvalidOperationException)
            {
            }
        }

        private void Ended(string fileName)
        {
            var process = _process;
            if (process != null)
            {
                process.WaitForExit();
                if (process.ExitCode != 0 && File.Exists(fileName))
                    File.Delete(fileName);
            }
            _progress = -1;
        }

        private void ReadProgress(string line)
        {
            if (line == null || !line.StartsWith("out_time_ms=") || _durationMicroseconds <= 0)
                return;
            long done;
            if (long.TryParse(line.Substring("out_time_ms=".Length), out done) && _progress >= 0)
                _progress = (int)Math.Max(0, Math.Min(99, done * 100 / _durationMicroseconds));
        }

        private void Signal(string signal)
        {
            var process = _process;
            if (process != null)
                Signal(process, signal);
        }

        private static void Signal(Process process, string signal)
        {
            try
            {
                if (process.HasExited)
                    return;
                using (var kill = Process.Start(new ProcessStartInfo("kill", "-" + signal + " " + process.Id) { UseShellExecute = false }))
                {
                    kill.WaitForExit();
                }
            }
            catch (Exception)
            {
            }
        }

        private string BuildArguments(string fileName)
        {
            var inputs = new List<string>();
            var segments = (_source is MediaSourceJoin ? ((MediaSourceJoin)_source).Parts : new List<object> { _source })
                .Select(part => ToSegment(part, inputs)).ToList();
            _durationMicroseconds = segments.Sum(segment => segment.Duration);
            var hasVideo = _videoFormat != null && segments.Any(segment => segment.Video != null);
            var hasAudio = _audioFormat != null && segments.Any(segment => segment.Audio != null);

            var arguments = new StringBuilder("-nostdin -y -v error -progress pipe:1 ");
            arguments.Append(string.Join(" ", inputs)).Append(' ');
            if (segments.Count == 1)
            {
                if (hasVideo)
                    arguments.Append("-map ").Append(segments[0].Video).Append(' ');
                if (hasAudio)
                    arguments.Append("-map ").Append(segments[0].Audio).Append(' ');
                if (hasVideo)
                    arguments.Append(VideoOptions(true));
            }
            else
            {
                arguments.Append("-filter_complex \"").Append(JoinFilter(segments, hasVideo, hasAudio)).Append("\" ");
                if (hasVideo)
                    arguments.Append("-map [v] ").Append(VideoOptions(false));
                if (hasAudio)
                    arguments.Append("-map [a] ");
            }
            arguments.Append(hasVideo ? string.Empty : "-vn ");
            arguments.Append(hasAudio ? AudioOptions() : "-an ");
            if (_fileFormat != null)
            {
                if (!string.IsNullOrEmpty(_fileFormat.FormatBSTR))
                    arguments.Append("-f ").Append(_fileFormat.FormatBSTR).Append(' ');
                if (!string.IsNullOrEmpty(_fileFormat.Title))
                    arguments.AppendFormat("-metadata title=\"{0}\" ", _fileFormat.Title.Replace("\"", "'"));
                if (!string.IsNullOrEmpty(_fileFormat.Comment))
                    arguments.AppendFormat("-metadata comment=\"{0}\" ", _fileFormat.Comment.Replace("\"", "'"));
            }
            arguments.AppendFormat("\"{0}\"", fileName);
            return arguments.ToString();
        }

        private string VideoOptions(bool scale)
        {
            var options = new StringBuilder();
            options.Append("-c:v ").Append(string.IsNullOrEmpty(_videoFormat.CodecBSTR) ? "libx264" : _videoFormat.CodecBSTR).Append(' ');
            if (_videoFormat.Bitrate > 0)
                options.Append("-b:v ").Append(_videoFormat.Bitrate).Append(' ');
            if (scale && _videoFormat.Width > 0 && _videoFormat.Height > 0)
                options.AppendFormat("-s {0}x{1} ", _videoFormat.Width, _videoFormat.Height);
            if (scale && _videoFormat.TimeBaseDen > 0 && _videoFormat.TimeBaseNum > 0)
                options.AppendFormat("-r {0}/{1} ", _videoFormat.TimeBaseDen, _videoFormat.TimeBaseNum);
            options.Append("-pix_fmt yuv420p ");
            var codecOptions = _videoFormat[0];
            if (!string.IsNullOrEmpty(codecOptions))
                options.Append(codecOptions).Append(' ');
            return options.ToString();
        }

        private string AudioOptions()
        {
            var options = new StringBuilder();
            options.Append("-c:a ").Append(string.IsNullOrEmpty(_audioFormat.CodecBSTR) ? "aac" : _audioFormat.CodecBSTR).Append(' ');
            if (_audioFormat.Bitrate > 0)
                options.Append("-b:a ").Append(_audioFormat.Bitrate).Append(' ');
            if (_audioFormat.Channels > 0)
                options.Append("-ac ").Append(_audioFormat.Channels).Append(' ');
            if (_audioFormat.SampleRate > 0)
                options.Append("-ar ").Append(_audioFormat.SampleRate).Append(' ');
            return options.ToString();
        }

        private string JoinFilter(IList<Segment> segments, bool hasVideo, bool hasAudio)
        {
            var width = _videoFormat != null && _videoFormat.Width > 0 ? _videoFormat.Width : 640;
            var height = _videoFormat != null && _videoFormat.Height > 0 ? _videoFormat.Height : 360;
            var rate = _videoFormat != null && _videoFormat.TimeBaseNum > 0 && _videoFormat.TimeBaseDen > 0
                ? string.Format("{0}/{1}", _videoFormat.TimeBaseDen, _videoFormat.TimeBaseNum) : "25";
            var filter = new StringBuilder();
            var joined = new StringBuilder();
            for (var i = 0; i < segments.Count; i++)
            {
                if (hasVideo)
                {
                    filter.AppendFormat(CultureInfo.InvariantCulture, "[{0}]scale={1}:{2}:force_original_aspect_ratio=decrease,pad={1}:{2}:(ow-iw)/2:(oh-ih)/2,setsar=1,fps={3},format=yuv420p[v{4}];",
                        segments[i].Video, width, height, rate, i);
                    joined.AppendFormat("[v{0}]", i);
                }
                if (hasAudio)
                {
                    filter.AppendFormat("[{0}]aresample=44100,aformat=sample_fmts=fltp:channel_layouts=stereo[a{1}];", segments[i].Audio, i);
                    joined.AppendFormat("[a{0}]", i);
                }
            }
            filter.Append(joined).AppendFormat("concat=n={0}:v={1}:a={2}", segments.Count, hasVideo ? 1 : 0, hasAudio ? 1 : 0);
            if (hasVideo)
                filter.Append("[v]");
            if (hasAudio)
                filter.Append("[a]");
            return filter.ToString();
        }

        private static Segment ToSegment(object part, List<string> inputs)
        {
            var segment = new Segment();
            var reader = part as MediaSourceSyncReader;
            if (reader != null)
            {
                object video, audio;
                int videoTrack, audioTrack;
                reader.GetTrack(0, 0, out video, out videoTrack);
                reader.GetTrack(1, 0, out audio, out audioTrack);
                var videoPart = ToSegment(video, inputs);
                var audioPart = ToSegment(audio, inputs);
                segment.Video = videoPart.Video;
                segment.Audio = audioPart.Audio;
                segment.Duration = Math.Max(videoPart.Duration, audioPart.Duration);
                return segment;
            }
            var seconds = 0d;
            var file = part as MediaSourceFile;
            var image = part as MediaSourceImage;
            var silence = part as MediaSourceAudioSilence;
            if (file != null)
            {
                inputs.Add(string.Format("-i \"{0}\"", file.FileName));
                segment.Duration = file.DurationOriginal;
                if (file.GetTrackCodecFormat(0, 0) != null)
                    segment.Video = (inputs.Count - 1) + ":v:0";
                if (file.GetTrackCodecFormat(1, 0) != null)
                    segment.Audio = (inputs.Count - 1) + ":a:0";
            }
            else if (image != null)
            {
                seconds = image.DurationOriginal / 1000000d;
                inputs.Add(string.Format(CultureInfo.InvariantCulture, "-loop 1 -t {0} -i \"{1}\"", seconds, image.FileName));
                segment.Video = (inputs.Count - 1) + ":v:0";
                segment.Duration = image.DurationOriginal;
            }
            else if (silence != null)
            {
                seconds = silence.DurationOriginal / 1000000d;
                inputs.Add(string.Format(CultureInfo.InvariantCulture, "-f lavfi -t {0} -i anullsrc=r=44100:cl=stereo", seconds));
                segment.Audio = (inputs.Count - 1) + ":a:0";
                segment.Duration = silence.DurationOriginal;
            }
            return segment;
        }

        private sealed class Segment
        {
            public string Video;
            public string Audio;
            public long Duration;
        }
    }
}
