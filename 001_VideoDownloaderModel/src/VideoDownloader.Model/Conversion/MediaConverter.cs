/*
 * Supplies a file-based media source for MediaConverterBase by overriding three members: opening
 * the input path, closing the source, and reading its container format. When the file cannot be
 * opened, the error and state are set and the unopened source is still returned. FreeMediaSource
 * tolerates a null source.
 */
using VideoDownloader.Model.Errors;
using FMMediaFormatsLib;
using FMMediaSourceLib;
using NLog;

namespace VideoDownloader.Model.Conversion
{
    public class MediaConverter : MediaConverterBase
    {
        private readonly string _inputFilePath;

        public MediaConverter(string inputFilePath, string outputFilePath, ConversionType convertTo, AlvaLin.QualityInfo info) : base(outputFilePath, convertTo, info)
        {
            _inputFilePath = inputFilePath;
        }

        protected override IMediaSourceStreams CreateMediaSource()
        {

            IMediaSourceStreams mediaSource = new MediaSourceFile();
            // Open returns a nonzero code on failure; the error is recorded on the converter
            // instead of thrown.
            if (((IMediaSourceFile)mediaSource).Open(_inputFilePath) != 0)
            {
                Logger.Error("Cannot open mediasource from selected file");
                Error = ConversionError.CannotOpenFile;
                State = VideoDownloader.Model.State.Error;
            }
            return mediaSource;
        }

        protected override void FreeMediaSource(IMediaSourceStreams mediaSource)
        {
            // The null-conditional call makes freeing a missing source a no-op.
            mediaSource?.Close();
        }

        protected override FormatFile GetFileFormat(IMediaSourceStreams mediaSource)
        {
            return (FormatFile)((IMediaSourceFile)mediaSource).GetFormat();
        }

    }
}
