/*
 * Extracts the audio track of a downloaded file on a background task. Start, only from
 * Initialized, queues Extract, which checks that ffmpeg is found and that the input exists,
 * creates the output folder and runs ffmpeg without the video stream. After that call returns, and
 * unless the action was stopped, Extract deletes the input file, sets progress to 100 and raises
 * Completed with the output path. Progress is only ever 0 or 100, and each failure is reported
 * through SetState with an error.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using AlvaLin;
using VideoDownloader.Model.CustomEventArgs;
using VideoDownloader.Model.ErrorHandlers;
using VideoDownloader.Model.Errors;

namespace VideoDownloader.Model.Actions
{
    /// <summary>
    /// Writes the audio track of a downloaded file, as it is, into the output file (ffmpeg)
    /// </summary>
    public class OfflineExtractAction : IAction
    {
        private readonly string _inputFilename;
        private readonly string _outputFilename;
        private readonly CodecID _codecId;
        private readonly OfflineExtractErrorHandler _errorHandler;
        private readonly IFfmpegHelper _ffmpegHelper = new FfmpegHelper();
        private State _state = State.Initialized;
        private IError _error;
        private double _progress;

        public OfflineExtractAction(string inputFilename, string outputFilename, CodecID codecId, OfflineExtractErrorHandler errorHandler)
        {
            _inputFilename = inputFilename;
            _outputFilename = outputFilename;
            _codecId = codecId;
            _errorHandler = errorHandler;
        }

        public event StateChangedEventHandler StateChanged;
        public event CompletedEventHandler Completed;
        public event ProgressChangedEventHandler ProgressChanged;

        public State State
        {
            get { return _state; }
        }

        public IError Error
        {
            get { return _error; }
        }

        public double Progress
        {
            get { return _progress; }
        }

        public TimeSpan EstimatedTime
        {
            get { return TimeSpan.Zero; }
        }

        /// <summary>
        /// The input file is listed as temporary because a successful extraction deletes it.
        /// </summary>
        public List<string> TempPathes
        {
            get { return new List<string> { _inputFilename }; }
        }

        public void Start(object parameters)
        {
            if (_state != State.Initialized)
                return;
            SetState(State.Working);
            Task.Factory.StartNew(Extract);
        }

        public void Stop()
        {
            if (_state != State.Finished && _state != State.Error)
                SetState(State.Stopped);
        }

        /// <summary>
        /// Ignored while working; otherwise the state is reset without an event, so Start passes
        /// its Initialized check.
        /// </summary>
        public void Restart()
        {
            if (_state == State.Working)
                return;
            _state = State.Initialized;
            Start(null);
        }

        private void Extract()
        {
            if (!FfmpegHelper.IsFound)
            {
                SetState(State.Error, new OfflineExtractActionError { Error = (uint)ErrorStates.FFmpegNotFound });
                return;
            }
            if (!File.Exists(_inputFilename))
            {
                SetState(State.Error, _errorHandler.ParseError(OfflineExtractActionError.InputFileNotExist));
                return;
            }
            try
            {
                // Unlike EnsureFolder, a failure to create the folder is not swallowed here and
                // falls into the catch below.
                var folder = Path.GetDirectoryName(Path.GetFullPath(_outputFilename));
                if (!string.IsNullOrEmpty(folder))
                    Directory.CreateDirectory(folder);
                // Re-encodes with libmp3lame only when an .mp3 output is asked for from a source
                // of another codec, e.g. "a.MP3" from a non-MP3 track; "a.m4a", or "a.mp3" from an
                // MP3 track, copies the stream as it is.
                var codec = _outputFilename.EndsWith(".mp3", StringComparison.OrdinalIgnoreCase) && _codecId != CodecID.FM_CODEC_ID_MP3 ? "libmp3lame" : "copy";
                // -vn drops the video, -y overwrites an existing output and -nostdin keeps ffmpeg
                // from reading the console.
                _ffmpegHelper.Start("-i \"{0}\" -vn -acodec {1} -y -nostdin \"{2}\"", _inputFilename, codec, _outputFilename);
            }
            catch (Exception)
            {
                // An existing output folder means the extraction itself failed; a missing one
                // means the output path could not be made.
                SetState(State.Error, _errorHandler.ParseError(Directory.Exists(Path.GetDirectoryName(Path.GetFullPath(_outputFilename)))
                    ? OfflineExtractActionError.ExtractionFailed
                    : OfflineExtractActionError.OutputPathIsNotCorrect));
                return;
            }
            // A stop during extraction keeps the input file and raises neither ProgressChanged nor
            // Completed.
            if (_state == State.Stopped)
                return;
            File.Delete(_inputFilename);
            _progress = 100;
            var progressHandler = ProgressChanged;
            if (progressHandler != null)
                progressHandler(this, new ProgressChangedEventArgs(_progress));
            SetState(State.Finished);
            var handler = Completed;
            if (handler != null)
                handler(this, new CompletedEventArgs(_outputFilename));
        }

        private void SetState(State state, IError error = null)
        {
            _state = state;
            _error = error;
            var handler = StateChanged;
            if (handler != null)
                handler(this, new StateChangedEventArgs(state, error));
        }
    }
}
