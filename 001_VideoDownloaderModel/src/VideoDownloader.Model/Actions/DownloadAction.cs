/*
 * Wraps one downloader of the download manager. Start uses the downloader that was passed in, or
 * adds a new download for the video and quality with the configured segment count, and then
 * subscribes to its events. DownloaderStateChanged turns the downloader's states into this
 * action's states and raises Completed with the path when the download ends, while
 * DownloaderDataReceived forwards progress. The speed limit is kept in a field so it also reaches
 * a downloader created later. Stop removes a non-persistent download from the manager and keeps a
 * persistent one; Restart removes it in both cases.
 */
using System;
using System.Collections.Generic;
using AlvaLin;
using MyDownloader.Core;
using VideoDownloader.Common;
using VideoDownloader.Model.CustomEventArgs;
using VideoDownloader.Model.ErrorHandlers;
using VideoDownloader.Model.Errors;

namespace VideoDownloader.Model.Actions
{
    /// <summary>
    /// Downloads one link into a file through the download manager
    /// </summary>
    public class DownloadAction : IDownloadAction
    {
        private readonly SingleVideoInfo _videoInfo;
        private readonly QualityInfo _qualityInfo;
        private readonly string _path;
        private readonly DownloaderErrorHandler _errorHandler;
        private readonly bool _isPersistent;
        private IDownloader _downloader;
        private State _state = State.Initialized;
        private IError _error;
        private int _speedLimit;

        public DownloadAction(SingleVideoInfo videoInfo, QualityInfo qualityInfo, string path, DownloaderErrorHandler errorHandler, bool isPersistent, IDownloader downloader)
        {
            _videoInfo = videoInfo;
            _qualityInfo = qualityInfo;
            _path = path;
            _errorHandler = errorHandler;
            _isPersistent = isPersistent;
            _downloader = downloader;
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
            get
            {
                // An unknown size gives 0, or 100 once finished; otherwise a percentage, e.g. 25
                // of 200 transferred gives 12.5.
                if (_downloader == null || _downloader.FileSize <= 0)
                    return _state == State.Finished ? 100 : 0;
                return 100d * _downloader.Transfered / _downloader.FileSize;
            }
        }

        public TimeSpan EstimatedTime
        {
            get
            {
                // Remaining amount divided by the rate, e.g. size 1000, transferred 400, rate 100
                // gives 6 seconds; zero while the rate or the size is unknown.
                if (_downloader == null || _downloader.Rate <= 0 || _downloader.FileSize <= 0)
                    return TimeSpan.Zero;
                return TimeSpan.FromSeconds((_downloader.FileSize - _downloader.Transfered) / _downloader.Rate);
            }
        }

        public List<string> TempPathes
        {
            get { return new List<string> { _path }; }
        }

        public double Processed
        {
            get { return _downloader == null ? 0 : _downloader.Transfered; }
        }

        public double Speed
        {
            // Reports 0 unless working, so a paused or waiting download shows no speed.
            get { return _downloader == null || _state != State.Working ? 0 : _downloader.Rate; }
        }

        public int SpeedLimit
        {
            set
            {
                _speedLimit = value;
                if (_downloader != null)
                    _downloader.SpeedLimit = value;
            }
        }

        public void Start(object parameters)
        {
            if (_state == State.Working || _state == State.Finished)
                return;
            try
            {
                if (_downloader == null)
                {
                    _downloader = DownloadManager.Instance.Add(ResourceLocation.FromQualityInfo(_videoInfo, _qualityInfo), _path, false, ApplicationSettings.Instance.SegmentsCount);
                }
                // Handlers are removed before they are added, so repeated starts of the same
                // downloader subscribe each handler once.
                _downloader.StateChanged -= DownloaderStateChanged;
                _downloader.DataReceived -= DownloaderDataReceived;
                _downloader.StateChanged += DownloaderStateChanged;
                _downloader.DataReceived += DownloaderDataReceived;
                _downloader.SpeedLimit = _speedLimit;
                _downloader.Start();
            }
            catch (Exception)
            {
                // Any failure to create or start the downloader becomes an initialization error.
                SetState(State.Error, new DownloadError(DownloadError.InitlalizationError));
            }
        }

        public void Stop()
        {
            if (_downloader != null)
            {
                _downloader.Pause();
                // A persistent download stays paused in the manager, where PersistentDownloaders
                // can still find it by its url.
                if (!_isPersistent)
                    DownloadManager.Instance.RemoveDownload(_downloader);
            }
            // Finished and Error are kept, so a stop after the end does not hide the result.
            if (_state != State.Finished && _state != State.Error)
                SetState(State.Stopped);
        }

        public void Restart()
        {
            Stop();
            if (_downloader != null)
            {
                // Removed even when persistent, so that Start below adds a new download.
                DownloadManager.Instance.RemoveDownload(_downloader);
                _downloader = null;
            }
            // Set directly, without raising StateChanged, so that Start's guard against Working
            // and Finished lets the call through.
            _state = State.Initialized;
            Start(null);
        }

        public void Pause()
        {
            if (_state != State.Working || _downloader == null)
                return;
            // The state becomes Paused only through the downloader's Paused event, handled below.
            _downloader.Pause();
        }

        public void Resume()
        {
            if (_state == State.Paused)
                _downloader.Start();
        }

        public void Wait()
        {
            if (_state == State.Initialized)
                return;
            // Waiting is set before pausing, so the downloader's Paused event, which acts only
            // from Working, does not turn the state into Paused.
            var working = _state == State.Working;
            SetState(State.Waiting);
            if (working)
                _downloader.Pause();
        }

        public int Continue(int count)
        {
            if (count < 0)
                return 0;
            // An item already working keeps its place and counts as 1 without needing a free
            // count.
            if (_state.IsWorkingInQueue())
                return 1;
            if (count == 0 || (_state != State.Initialized && _state != State.Waiting))
                return 0;
            // A waiting download restarts its existing downloader instead of creating a new one;
            // otherwise Start creates or starts one.
            if (_state == State.Waiting && _downloader != null)
                _downloader.Start();
            else
                Start(null);
            return 1;
        }

        private void DownloaderDataReceived(object sender, EventArgs e)
        {
            var handler = ProgressChanged;
            if (handler != null)
                handler(this, new ProgressChangedEventArgs(Progress));
        }

        private void DownloaderStateChanged(object sender, EventArgs e)
        {
            switch (_downloader.State)
            {
                case DownloaderState.Working:
                    SetState(State.Working);
                    break;
                case DownloaderState.Paused:
                    // A pause caused by Wait leaves the state Waiting.
                    if (_state == State.Working)
                        SetState(State.Paused);
                    break;
                // The state is Finished before Completed is raised, so handlers see the final
                // state.
                case DownloaderState.Ended:
                    SetState(State.Finished);
                    var handler = Completed;
                    if (handler != null)
                        handler(this, new CompletedEventArgs(_path));
                    break;
                case DownloaderState.EndedWithError:
                    SetState(State.Error, _errorHandler.ParseError(_downloader.LastError));
                    break;
            }
        }

        /// <summary>
        /// Each call replaces _error, so a state set without an error clears the previous one.
        /// </summary>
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
