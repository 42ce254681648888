/*
 * Wraps one QualityInfo download option as a bindable view-model item, working out its size,
 * formats, resolution and audio bitrate once in the constructor. Links order by pixel area first
 * and by Size second, so sorting with CompareTo puts lower resolutions first.
 */
using System;
using System.Windows.Media;
using AlvaLin;
using VideoDownloader.Common.ViewModels;
using VideoDownloader.Model.Conversion;
using VideoDownloader.Model.Enums;
using VideoDownloader.Tools;

namespace VideoDownloader.Model.Parsing {
    public class Link : ViewModelBase, ILink, IComparable<Link> {
        private readonly QualityInfo _downloadInfo;
        private readonly TimeSpan _duration;
        private Brush _fileSizeBrush;
        
        public Link(QualityInfo info, TimeSpan duration) {
            VideoType = VideoFormat.Unknown;
            // Gray is the starting brush; the SizeBrush setter raises a change notification only
            // when a different brush reference is assigned.
            SizeBrush = Brushes.Gray;
            _downloadInfo = info;
            _duration = duration;

            // SetSize can fall back to an estimate that uses the duration, so _duration must
            // already be assigned before this call.
            SetSize();
            SetAudioVideoTypes();
            SetAudioSize();
            SetVideoSize();

            // Set after SetAudioSize; with no audio stream AudioSize keeps its default of zero, so
            // this stays false.
            IsAudioBitrateAvailable = AudioSize > 0;
        }

        public Brush SizeBrush {
            get { return _fileSizeBrush; }
            set {
                if (_fileSizeBrush == value)
                    return;

                _fileSizeBrush = value;
                OnPropertyChanged("SizeBrush");
            }
        }

        public VideoFormat VideoType { get; private set; }

        public AudioFormat AudioType { get; private set; }

        public double Size { get; internal set; }

        public DeviceType VideoDevice { get; private set; }

        public bool IsVideoForDevice { get; private set; }

        public VideoSize VideoSize { get; private set; }

        public double AudioSize { get; private set; }

        public bool IsAudioBitrateAvailable { get; private set; }

        public QualityInfo DownloadInfo {
            get { return _downloadInfo; }
        }

        public TimeSpan Duration {
            get { return _duration; }
        }

        public string GetExtensionByActionAndConversion(TaskAction action, ConversionType conversionType) {
            var outputType = OutputType.FromActionAndQualityInfo(action, _downloadInfo, conversionType);
            return outputType.GetFileExtension();
        }

        public double GetVideoFileSizeHash() {
            // Multiplies the pixel area by the size in megabytes rounded to three decimals; for
            // example, an area of 921600 and a rounded value of 2.5 give 2304000.
            return VideoSize.Area * Math.Round(FileSizeTools.BytesToMegabytes(Size), 3);
        }

        public int CompareTo(Link link) {
            // A missing video stream counts as area zero, so audio-only links sort before video
            // links; equal areas are then ordered by Size.
            var area = _downloadInfo.m_video?.Height * _downloadInfo.m_video?.Width ?? 0;
            var linkArea = link.DownloadInfo.m_video?.Height * link.DownloadInfo.m_video?.Width ?? 0;

            if (area == linkArea)
                return Size.CompareTo(link.Size);

            return area > linkArea ? 1 : -1;
        }

        private void SetVideoSize() {
            if (_downloadInfo.m_video != null) {
                VideoSize = new VideoSize(_downloadInfo.m_video.Width, _downloadInfo.m_video.Height);
            }
        }

        private void SetAudioSize() {
            if (_downloadInfo.m_audio != null) {
                // Divides the bitrate by 1024; for example, 131072 gives 128.
                AudioSize = _downloadInfo.m_audio.Bitrate/1024d;
            }
        }

        private void SetAudioVideoTypes() {
            if (_downloadInfo.m_formatType != null)
                VideoType = _downloadInfo.m_formatType.ToVideoFormat();

            if (_downloadInfo.m_audio != null)
                AudioType = _downloadInfo.m_audio.CodecID.ToAudioFormat();

            // IsVideoForDevice is only ever set to true, and only from the IPodQuality flag.
            if (_downloadInfo.IPodQuality)
                IsVideoForDevice = true;
        }

        private void SetSize() {
            Size = _downloadInfo.m_size/1024d;

            // A zero m_size is replaced by an estimate from the video and audio bitrates over the
            // duration in seconds, with a missing stream's bitrate taken as zero.
            if (Size == 0) {
                var estimator = new OutputSizeEstimator(null);
                Size = estimator.VideoSize(_downloadInfo.m_video?.Bitrate ?? 0, _downloadInfo.m_audio?.Bitrate ?? 0,
                                           new[] {_duration.TotalSeconds});
            }
        }
    }
}
