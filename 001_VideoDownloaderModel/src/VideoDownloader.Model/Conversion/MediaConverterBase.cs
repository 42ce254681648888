/*
 * Drives one media conversion through a VideoConverter and reports on it by polling.
 * StartConversion builds the converter and lets a subclass supply the input source. It then picks
 * a preset from the conversion type and configures output video (skipped when the preset group is
 * "MP3"), the container and audio. After a branding hook for subclasses, it calls Save and starts
 * a 200 ms timer. On each tick while State is Working, the timer reads Progress and raises
 * ProgressChanged, or on -1 stops and raises ConversionEnded if the output file exists. Failures
 * are reported by setting Error, which raises ErrorOccured, and by putting State into Error.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Timers;
using VideoDownloader.Common;
using VideoDownloader.Common.CodecProfiles;
using VideoDownloader.Common.Presets;
using VideoDownloader.Common.Tools;
using VideoDownloader.Model.Errors;
using AlvaLin;
using FMMediaFormatsLib;
using FMMediaSourceLib;
using FMVideoConverterLib;
using NLog;
using FormatFile = FMMediaFormatsLib.FormatFile;
using DownloaderState = VideoDownloader.Model.State;
using IFormatCodecVideo = FMMediaFormatsLib.IFormatCodecVideo;

namespace VideoDownloader.Model.Conversion
{
    public abstract class MediaConverterBase
    {
        protected static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Polling period of the progress timer, in milliseconds.
        /// </summary>
        private const int ConversionTimerInterval = 200;

        private readonly QualityInfo _info;
        private readonly string _outFile;
        private readonly ConversionType _conversionTo;
        private readonly IConverterUtils _converterUtils;
        private Timer _converterTimer;
        /// <summary>
        /// Set during StartConversion and read by the video, audio, container and bitrate steps, so
        /// all of those must run after GetPreset.
        /// </summary>
        protected Preset _selectedPreset;
        /// <summary>
        /// Looked up by LoadCodecProfiles from the preset's video codec profile name; it is never
        /// set for MP3 presets, which skip the video steps.
        /// </summary>
        private VideoCodecProfile _selectedProfile;
        protected IMediaSourceStreams _mediaSource;
        private DownloaderState _state;
        protected FormatCodecAudio _formatCodecAudio;
        /// <summary>
        /// After SetCodecVideo this holds the input video track format, not the output one;
        /// AddOldOutroImageAdvertising reads it to size the outro image.
        /// </summary>
        protected FormatCodecVideo _formatCodecVideo;
        private VideoConverter _videoConverter;
        private ConversionError _converterError;

        protected MediaConverterBase(string outputFilePath, ConversionType convertTo, QualityInfo info)
        {
            _info = info;
            _outFile = outputFilePath;
            _conversionTo = convertTo;
            InitializeConverterTimer();
            _converterUtils = new ConverterUtils();
        }

        /// <summary>
        /// Setting any value other than NoOutFile raises ErrorOccured at once, before callers
        /// assign the error state, so handlers may still see the previous State.
        /// </summary>
        public ConversionError Error { 
            get
            {
                return _converterError;
            }
            set
            {
                _converterError = value;
                if (_converterError != ConversionError.NoOutFile) OnErrorOccured();
            }
        }

        public DownloaderState State
        {
            get { return _state; }
            protected set
            {
                // Assigning the current value does nothing; the class itself writes _state
                // directly and bypasses this check.
                if (_state==value)
                {
                    return;
                }
                _state = value;
            }
        }

        public event ProgressChangedEventHandler ProgressChanged;
        
        public event ErrorOccuredEventHandler ErrorOccured;

        public event ConversionEndedEventHandler ConversionEnded;

        /// <summary>
        /// An existing timer is reused; a new System.Timers.Timer starts disabled and only Start or
        /// Resume enables it.
        /// </summary>
        private void InitializeConverterTimer()
        {
            if (_converterTimer == null)
            {
                _converterTimer = new Timer(ConversionTimerInterval);
            }
            _converterTimer.Elapsed += ConvertTimerElapsed;
        }

        /// <summary>
        /// Returns a join of the given source followed by a three-second segment: a still image
        /// with silence of the same length, meant for AddBranding overrides. The image is sized
        /// only when SetCodecVideo has stored an input video format and the preset has video.
        /// </summary>
        public IMediaSourceStreams AddOldOutroImageAdvertising(string advertisingImagePath, IMediaSourceStreams source, Preset preset)
        {
            var trackDuration = new TimeSpan(0, 0, 0, 3).ToMicroseconds();
            var syncAd = new MediaSourceSyncReader();
            var silenceAd = new MediaSourceAudioSilence();
            var imageAd = new MediaSourceImage();
            var joinAd = new MediaSourceJoin();
            imageAd.Open(advertisingImagePath);
            imageAd.DurationOriginal = trackDuration;
            silenceAd.DurationOriginal = trackDuration;
            if (_formatCodecVideo != null && preset.Video !=null)
            {
                var aspectX = 1;
                var aspectY = 1;
                // The input sample aspect is kept only when both parts exceed 1. For example,
                // 16:15 is kept, while 0:0 or 1:1 falls back to square 1:1.
                if (_formatCodecVideo.AspectX > 1 && _formatCodecVideo.AspectY > 1)
                {
                    aspectX = _formatCodecVideo.AspectX;
                    aspectY = _formatCodecVideo.AspectY;
                }
                imageAd.SetSizeBySampleAspect(_formatCodecVideo.Width, _formatCodecVideo.Height,
                    aspectX, aspectY);
            }
            // Both tracks start at zero in the sync reader, so image and silence play side by
            // side.
            syncAd.AddTrack(StreamType.Video, 0, imageAd, 0);
            syncAd.AddTrack(StreamType.Audio, 0, silenceAd, 0);
            // Join order is playback order: the original source first, then the outro.
            joinAd.Add(source, FM_TRANSITION.FM_TRANSITION_NONE, 0);
            joinAd.Add(syncAd, FM_TRANSITION.FM_TRANSITION_NONE, 0);
            return joinAd;
        }

        /// <summary>
        /// Starts the conversion.
        /// </summary>
        public void StartConversion()
        {
            try
            {
                InitializeConverter();

                // The output folder is checked before any media is opened, so this failure leaves
                // no source to free.
                if (!_outFile.EnsureFolder())
                {
                    Error = ConversionError.NotExistingFolder;
                    _state = DownloaderState.Error;
                    return;
                }

                _mediaSource = CreateMediaSource();
                // Subclasses report open failures by setting State to Error and returning null
                // rather than throwing, so this check must follow CreateMediaSource.
                if (_state == DownloaderState.Error)
                {
                    return;
                }

                _selectedPreset = _converterUtils.GetPreset(_conversionTo);
                // Audio-only presets skip the profile and video track setup. _formatCodecVideo
                // then stays unset, so the outro helper will not size its image.
                if (_selectedPreset.GroupName != "MP3")
                {
                    LoadCodecProfiles();
                    if (_state == DownloaderState.Error)
                    {
                        return;
                    }
                    SetCodecVideo();
                }
                // AddBranding runs after both track formats are set and may replace _mediaSource,
                // which is why SetSource comes after it.
                InitializeFileFormat();
                SetCodecAudio();
                AddBranding();
                _videoConverter.SetSource(_mediaSource);
                Start();
            }
            catch (Exception exception)
            {
                // _mediaSource may still be null here when the failure came earlier, so
                // FreeMediaSource implementations have to accept null.
                FreeMediaSource(_mediaSource);
                Logger.ErrorException("Conversion initialization failed.", exception);
                Error = ConversionError.ConversionInitializeFailed;
                _mediaSource = null;
                // Dropping the timer means Pause or Resume will build a new one on their next
                // call.
                _converterTimer = null;
            }
        }

        /// <summary>
        /// Must return the opened input, or set State to Error and return null on failure.
        /// </summary>
        protected abstract IMediaSourceStreams CreateMediaSource();

        protected abstract void FreeMediaSource(IMediaSourceStreams mediaSource);

        protected abstract FormatFile GetFileFormat(IMediaSourceStreams mediaSource);

        /// <summary>
        /// The default adds nothing; overrides can wrap _mediaSource, for example with
        /// AddOldOutroImageAdvertising.
        /// </summary>
        protected virtual void AddBranding()
        {
        }

        private void Start()
        {
            // Any non-zero return from Save counts as failure, and the timer starts only after
            // Save succeeds.
            if (_videoConverter.Save(_outFile) != 0)
            {
                Logger.Error("VideoConverter cannot save file.");
                Error = ConversionError.CannotSave;
                _state = DownloaderState.Error;
                return;
            }
            _converterTimer.Start();
            // Timer ticks are ignored until State becomes Working here.
            _state = DownloaderState.Working;
        }      

        private void InitializeFileFormat()
        {
            var fileFormat = GetFileFormat(_mediaSource);
            FormatFile outFormatFile = _converterUtils.GetFileFormat(fileFormat, _selectedPreset);
            _videoConverter.SetFileFormat(outFormatFile);
        }

        private void LoadCodecProfiles()
        {
            // A profile name not found in the settings fails the start without throwing;
            // StartConversion checks _state right after this call.
            if (!ConverterSettings.Instance.CodecProfiles.TryGetValue(_selectedPreset.Video.CodecProfile, out _selectedProfile))
            {
                Error = ConversionError.ConversionInitializeFailed;
                _state = DownloaderState.Error;
            }
        }

        protected void SetCodecVideo()
        {
            VideoCodecPreset videoCodecPreset = _selectedProfile.VideoCodecPreset();
            // The cast may give null when the input has no video format. Width and height then
            // stay 0 and are passed as such to the size calculation.
            var fileFormat = (FormatCodecVideo) _mediaSource.GetTrackCodecFormat(StreamType.Video, 0);
            var outputCodecVideo = new FormatCodecVideo {CodecBSTR = videoCodecPreset.CodecSTR};

            int width = 0, height = 0;
            if (fileFormat !=null)
            {
                width = fileFormat.Width;
                height = fileFormat.Height;
            }
            SetCodecOptions(videoCodecPreset, outputCodecVideo);
            // A preset pass count of 0 or less becomes a single pass.
            outputCodecVideo.PassCount = videoCodecPreset.PassCount > 0 ? videoCodecPreset.PassCount : 1;
            FrameRateStruct frameRate = _converterUtils.GetCodecFramerate(fileFormat, _selectedPreset, _selectedProfile);
            // The time base is written before the size and bitrate step, whose default bitrate
            // calculation reads outputCodecVideo.FrameRate.
            SetCodecTimeBasePixelFormat(outputCodecVideo, frameRate);
            SetOutputSizeBitrate(fileFormat, outputCodecVideo, width, height, _info);
            _videoConverter.SetTrackFormat(StreamType.Video, 0, outputCodecVideo);
            _formatCodecVideo = fileFormat;
        }

        private void SetCodecAudio()
        {
            FormatCodecAudio fileFormat = (FormatCodecAudio)_mediaSource.GetTrackCodecFormat(StreamType.Audio, 0);
            FormatCodecAudio outputCodecAudio = _converterUtils.OutputFormatAudio(_selectedPreset, fileFormat);
            _videoConverter.SetTrackFormat(StreamType.Audio, 0, outputCodecAudio);
            _formatCodecAudio = fileFormat;
        }

        private static void SetCodecOptions(VideoCodecPreset videoCodecPreset, IFormatCodecVideo outputCodecVideo)
        {
            // PassIndex counts from 1 while the codec option slots count from 0, so options for
            // pass 1 go into slot 0.
            videoCodecPreset.Options.ForEach(option => { outputCodecVideo[option.PassIndex - 1] = option.Options; });
        }

        private void SetOutputSizeBitrate(FormatCodecVideo inputCodecVideo,IFormatCodecVideo outputCodecVideo, int width, int height, QualityInfo info)
        {
            int outputWidth;
            int outputHeight;
            CalculateOutputWidthAndHeight(width, height, out outputWidth, out outputHeight);
            // Output samples are always square (1:1), whatever the input aspect.
            outputCodecVideo.InitBySampleAspect(outputWidth, outputHeight, 1, 1);
            outputCodecVideo.Bitrate = CalculateOutputVideoBitrate(inputCodecVideo, outputCodecVideo, info, outputWidth, outputHeight);
        }

        /// <summary>
        /// Overridable so a subclass can keep the input bitrate instead of the preset-based one.
        /// </summary>
        protected virtual int CalculateOutputVideoBitrate(FormatCodecVideo inputCodecVideo, IFormatCodecVideo outputCodecVideo, QualityInfo info, int outputWidth, int outputHeight)
        {
            return _converterUtils.OutputVideoBitrate(_selectedPreset, _selectedProfile,
                outputWidth, outputHeight, outputCodecVideo.FrameRate, info);
        }

        protected virtual void CalculateOutputWidthAndHeight(int width, int height, out int outputWidth, out int outputHeight)
        {
            _converterUtils.OutputWidthHeight(_selectedPreset, _selectedProfile, width, height, out outputWidth,
                out outputHeight);
        }

        private static void SetCodecTimeBasePixelFormat(IFormatCodecVideo outputCodecVideo, FrameRateStruct outputFrameRate)
        {
            outputCodecVideo.TimeBaseDen = outputFrameRate.TimeDen;
            outputCodecVideo.TimeBaseNum = outputFrameRate.TimeNum;
            // The output pixel format is fixed to YUV 4:2:0 for every preset.
            outputCodecVideo.PixelFormat = FM_PixelFormat.FM_PIX_FMT_YUV420P;
        }

        private void InitializeConverter()
        {
            _videoConverter = new VideoConverter();
            // One shared folder under the user's temp path; CreateDirectory does nothing if it
            // already exists.
            var tempPath = Path.Combine(Path.GetTempPath(), "TempVideoDownloader");
            Directory.CreateDirectory(tempPath);
            _videoConverter.SetTempDirectory(tempPath);
        }

        /// <summary>
        /// Pause and Resume call _videoConverter without a null check, so StartConversion must have
        /// created it first.
        /// </summary>
        public void Pause()
        {
            _videoConverter.Pause();
            _state = DownloaderState.Paused;
            // When a failed start has dropped the timer, a new stopped timer is created, so there
            // is nothing to stop.
            if (_converterTimer == null)
            {
                InitializeConverterTimer();
                return;
            }
            _converterTimer.Stop();
        }
        public void Resume()
        {
            _videoConverter.Resume();
            _state = DownloaderState.Working;
            if (_converterTimer == null)
            {
                InitializeConverterTimer();
            }
            _converterTimer.Start();
        }
        public void Stop()
        {
            try
            {
                if (_state == DownloaderState.Paused)
                {
                    _videoConverter?.Resume();
                }
                // The null-conditional calls let Stop run even when the converter was never
                // created or the timer was dropped after a failed start.
                _converterTimer?.Stop();
                _videoConverter?.Close();
                _state = DownloaderState.Stopped;
                FreeMediaSource(_mediaSource);
            }
            catch (Exception)
            {
                // A failure while stopping raises ErrorOccured without changing Error, so handlers
                // see whatever Error held before.
                _state = DownloaderState.Error;
                OnErrorOccured();
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread because no SynchronizingObject is set, so ProgressChanged
        /// and ConversionEnded are raised off the caller's thread.
        /// </summary>
        private void ConvertTimerElapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                if (_state != DownloaderState.Working)
                {
                    return;
                }
                var progress = _videoConverter.Progress;
                // Progress -1 is treated as the end of the run: polling stops, and ConversionEnded
                // fires only if the output file is present.
                if (progress == -1)
                {
                    _converterTimer.Stop();
                    if (IsOutputFileExists())
                    {
                        OnConversionEnded();
                    }
                    return;
                }
                OnProgressChanged(progress);
            }
            catch (Exception ex)
            {
                // Exceptions are logged and swallowed, and the timer keeps ticking.
                Logger.ErrorException("Failed to obtain converter progress", ex);
            }
        }

        private bool IsOutputFileExists()
        {
            if (File.Exists(_outFile))
            {
                return true;
            }
            // Setting Error raises ErrorOccured, so a missing output file is reported as an error
            // instead of ConversionEnded.
            Error = ConversionError.OutputFileNotFound;
            return false;
        }

        public delegate void ProgressChangedEventHandler(object sender);
        private void OnProgressChanged(int progress)
        {
            if (ProgressChanged != null)
            {
                // The progress value itself, boxed, is passed as the sender argument, so handlers
                // read progress from sender rather than getting the converter.
                ProgressChanged(progress);
            }
        }

        public delegate void ErrorOccuredEventHandler(object sender);
        protected void OnErrorOccured()
        {
            if (ErrorOccured != null)
            {
                // Passes the converter as sender, unlike ProgressChanged.
                ErrorOccured(this);
            }
        }

        public delegate void ConversionEndedEventHandler(object sender);
        private void OnConversionEnded()
        {
            if (ConversionEnded != null)
            {
                ConversionEnded(this);
            }
        }
    }
}
