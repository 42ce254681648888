/*
 * Mixes the video track of one file with the audio track of another into one converted output,
 * keeping the input video's size and bitrate. Both files are opened as sources and joined in a
 * sync reader with both tracks starting at zero. The container format is taken from the video
 * file.
 */
using VideoDownloader.Common;
using AlvaLin;
using FMMediaFormatsLib;
using FMMediaSourceLib;
using FormatFile = FMMediaFormatsLib.FormatFile;


namespace VideoDownloader.Model.Conversion
{
    public class VideoAudioMixerConverter : MediaConverterBase
    {
        private readonly string _inputVideoFilePath;
        private readonly string _inputAudioFilePath;
        private MediaSourceFile _audioMediaSource;
        private MediaSourceFile _videoMediaSource;

        /// <summary>
        /// Initializes a new instance of the <see cref="VideoAudioMixerConverter" /> class.
        /// </summary>
        /// <param name="inputVideoFilePath">The input video file path.</param>
        /// <param name="inputAudioFilePath">The input audio file path.</param>
        /// <param name="outputFilePath">The output file path.</param>
        /// <param name="conversionType">Type of the conversion.</param>
        public VideoAudioMixerConverter(string inputVideoFilePath, string inputAudioFilePath, string outputFilePath, ConversionType conversionType, QualityInfo info)
            :base(outputFilePath, conversionType, info)
        {
            _inputVideoFilePath = inputVideoFilePath;
            _inputAudioFilePath = inputAudioFilePath;
        }

        protected override IMediaSourceStreams CreateMediaSource()
        {
            _videoMediaSource = new MediaSourceFile();
            _audioMediaSource = new MediaSourceFile();
            // Both files are opened before either result is checked, and the fields are set either
            // way, so FreeMediaSource can close whichever one opened.
            var videoResult = _videoMediaSource.Open(_inputVideoFilePath);
            var audioResult = _audioMediaSource.Open(_inputAudioFilePath);
            if (videoResult != 0 || audioResult != 0)
            {
                Logger.Error("Cannot open mediasource from selected file");
                Error = VideoDownloader.Model.Errors.ConversionError.ConversionInitializeFailed;
                State = VideoDownloader.Model.State.Error;
                // Returning null with State set to Error tells the base class to stop the start
                // sequence.
                return null;
            }
            var source = new MediaSourceSyncReader();
            source.AddTrack(StreamType.Video, 0, _videoMediaSource, 0);
            source.AddTrack(StreamType.Audio, 0, _audioMediaSource, 0);
            return source;
        }

        protected override void FreeMediaSource(IMediaSourceStreams mediaSource)
        {
            // Closes the combined reader and then each file; every call is null-conditional, so a
            // null source after a failed open is accepted.
            mediaSource?.Close();
            _videoMediaSource?.Close();
            _audioMediaSource?.Close();
        }

        protected override FormatFile GetFileFormat(IMediaSourceStreams mediaSource)
        {
            object videoSource;
            int dummy;
            ((IMediaSourceSyncReader) mediaSource).GetTrack(StreamType.Video, 0, out videoSource, out dummy);
            var formatFileObject = ((IMediaSourceFile) videoSource).GetFormat();
            return (FormatFile) formatFileObject;
        }

        protected override int CalculateOutputVideoBitrate(FormatCodecVideo inputCodecVideo,IFormatCodecVideo outputCodecVideo,  QualityInfo info,int outputWidth, int outputHeight)
        {
            // Reuses the input video's bitrate instead of the preset-based one.
            return inputCodecVideo.Bitrate;
        }

        protected override void CalculateOutputWidthAndHeight(int width, int height, out int outputWidth, out int outputHeight)
        {
            // Keeps the input dimensions, which are 0 when the input video format was not
            // available.
            outputHeight = height;
            outputWidth = width;
        }
    }
}
