/*
 * Helpers that build tasks the way the UI does and inspect their results with the ffmpeg and
 * ffprobe command-line tools. VideoInfo wraps one URL as a single-quality video. CreateTask turns
 * that info into a selection result and a task through TaskFactory, and the task is not yet
 * started. WaitFor polls a condition, and the ffprobe wrappers report what a finished file
 * contains.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using AlvaLin;
using VideoDownloader.Model;
using VideoDownloader.Model.Conversion;
using VideoDownloader.Model.Enums;
using VideoDownloader.Model.Parsing;
using VideoDownloader.Model.TaskParameter;
using VideoDownloader.Model.Tasks;

namespace Tests.Helpers
{
    /// <summary>
    /// Builds the video info, selection result and task as the UI did
    /// </summary>
    public static class Jobs
    {
        public static SingleVideoInfo VideoInfo(string url, string title, int formatType)
        {
            var info = new SingleVideoInfo { m_url = url, m_title = title };
            info.AddVideoLinkInfo(new QualityInfo(url) { m_formatType = formatType });
            return info;
        }

        public static ITask CreateTask(SingleVideoInfo info, string output, TaskAction action, ConversionType conversionType = ConversionType.Unknown, PersistentParameters parameters = null)
        {
            // Only the first video link is used, so callers must add at least one link, as
            // VideoInfo does.
            var quality = info.VideoLink[0];
            var duration = TimeSpan.FromSeconds(info.m_duration);
            var outputType = OutputType.FromActionAndQualityInfo(action, quality, conversionType);
            var creator = new SelectionResultCreator(new Link(quality, duration), output, action, outputType, duration, false, parameters ?? PersistentParameters.NotPersistent);
            // Visiting the info is what fills creator.SelectionResult, so this must run before the
            // task parameters read that result.
            info.Visit(creator);
            var taskInfo = new TaskInfo { Title = info.m_title, Url = info.m_url, OutputName = output, SelectedAction = action, SelectedQuality = quality, OutputType = outputType, AbstractInfo = info };
            return TaskFactory.CreateTask(new VideoTaskParameters(creator.SelectionResult, taskInfo));
        }

        /// <summary>
        /// Polls every 50 ms and returns false once the time is over. The condition is checked
        /// first, so one that already holds returns true without sleeping.
        /// </summary>
        public static bool WaitFor(Func<bool> condition, int seconds = 60)
        {
            var watch = Stopwatch.StartNew();
            while (!condition())
            {
                if (watch.Elapsed.TotalSeconds > seconds)
                    return false;
                Thread.Sleep(50);
            }
            return true;
        }

        /// <summary>A short test video made with ffmpeg: 320x240, 2 s, with a tone</summary>
        public static byte[] SampleVideo(string format = "mp4", string options = "")
        {
            // Each call writes into a new temp folder, so concurrent or repeated calls never share
            // or overwrite one sample file.
            var path = Path.Combine(LocalServer.TempFolder(), "sample." + format);
            // The options go in just before the output path. For example, "-an" drops the tone,
            // "-vn" drops the picture, and "-t 2 -b:v 800k" raises the video bitrate.
            Ffmpeg(string.Format("-f lavfi -i testsrc=size=320x240:rate=25:duration=2 -f lavfi -i sine=frequency=440:duration=2 -shortest {0} -y \"{1}\"", options, path));
            return File.ReadAllBytes(path);
        }

        public static void Ffmpeg(string arguments)
        {
            // "-nostdin" keeps ffmpeg from waiting on console input, and "-v error" limits its
            // output to errors.
            using (var process = Process.Start(new ProcessStartInfo("ffmpeg", "-v error -nostdin " + arguments) { UseShellExecute = false }))
            {
                process.WaitForExit();
                if (process.ExitCode != 0)
                    throw new InvalidOperationException("ffmpeg failed: " + arguments);
            }
        }

        /// <summary>Stream types ffprobe sees in a file, e.g. "video,audio"</summary>
        public static string Streams(string path)
        {
            // With csv=p=0, ffprobe prints one codec_type per line. For example, "video\r\naudio"
            // becomes "video,audio", and a file with no streams gives an empty string.
            return string.Join(",", Probe(path, "stream=codec_type").Split(new[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries));
        }

        public static double Duration(string path)
        {
            // The invariant culture makes a value such as "2.000000" parse as 2 on machines whose
            // decimal separator is a comma.
            return double.Parse(Probe(path, "format=duration"), System.Globalization.CultureInfo.InvariantCulture);
        }

        public static string FormatName(string path)
        {
            return Probe(path, "format=format_name");
        }

        private static string Probe(string path, string entries)
        {
            var info = new ProcessStartInfo("ffprobe", "-v error -show_entries " + entries + " -of csv=p=0 \"" + path + "\"") { UseShellExecute = false, RedirectStandardOutput = true };
            using (var process = Process.Start(info))
            {
                // Standard output is read to its end before WaitForExit, so a large output cannot
                // fill the pipe and block both processes.
                var output = process.StandardOutput.ReadToEnd().Trim();
                process.WaitForExit();
                return output;
            }
        }
    }
}
