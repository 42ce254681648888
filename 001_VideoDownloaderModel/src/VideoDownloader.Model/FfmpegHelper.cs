/*
 * Runs the ffmpeg executable as a hidden child process with a formatted argument string and waits
 * for it to finish. The executable's location is looked up once, in the static constructor, from
 * two relative paths. If neither exists, the path stays null, IsFound reports false, and every
 * Start call writes a report and throws. A nonzero exit code writes the captured error and
 * standard output through ErrorReporter and throws InvalidProgramException.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using NLog;
using VideoDownloader.Model.ErrorReporter;

namespace VideoDownloader.Model
{
    public class FfmpegHelper : IFfmpegHelper
    {
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();
        private static readonly string _ffmpegExePath;

        static FfmpegHelper()
        {
            try
            {
                // The relative paths resolve against the current working directory, so the lookup
                // depends on where the process was started.
                _ffmpegExePath = GetFfmpegFilename();
            }
            catch (FileNotFoundException ex)
            {
                _logger.Info("Exception occured while finding ffmpeg.exe: " + ex);
            }
        }

        /// <summary>
        /// ffmpeg was found where the product installs it
        /// </summary>
        public static bool IsFound
        {
            get { return _ffmpegExePath != null; }
        }

        private static string GetFfmpegFilename()
        {
            // The first location wins when both exist.
            if (File.Exists(@"FmLib\ffmpeg.exe"))
            {
                return @"FmLib\ffmpeg.exe";
            }
            if (File.Exists(@"..\COM\1.1\ffmpeg.exe"))
            {
                return @"..\COM\1.1\ffmpeg.exe";
            }

            throw new FileNotFoundException("Failed to find ffmpeg.exe");
        }

        public void Start(string format, params object[] arguments)
        {
            ThrowIfInvalidParameters();

            // Arguments are inserted as given, so callers must put quotes around file paths in the
            // format string themselves.
            var args = string.Format(format, arguments);
            var info = new ProcessStartInfo
                {
                    FileName = _ffmpegExePath,
                    Arguments = args,
                    CreateNoWindow = true,
                    RedirectStandardError = true,
                    RedirectStandardOutput = true,
                    UseShellExecute = false
                };

            using var process = Process.Start(info);
            // Standard error is read on a separate task while standard output is read here, so the
            // child cannot block on one full pipe while this thread waits on the other.
            var errorReading = Task.Factory.StartNew(() => process.StandardError.ReadToEnd());
            var output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();

            if (process.ExitCode != 0)
            {
                var error = errorReading.Result;

                // The exit code is passed as the report's line field.
                ErrorReporter.ErrorReporter.Report(error + "\r\n" + output, "FFMPEGERROR.cpp", process.ExitCode.ToString());
                throw new InvalidProgramException("Ffmpeg exe return code : " + process.ExitCode);
            }
        }

        private static void ThrowIfInvalidParameters()
        {

            if (_ffmpegExePath == null)
            {
                ErrorReporter.ErrorReporter.Report("fail to find ffmpeg.exe", "FFMPEGERROR", "1");
                throw new InvalidProgramException("Failed to find ffmpeg.exe");
            }
        }
    }
}
