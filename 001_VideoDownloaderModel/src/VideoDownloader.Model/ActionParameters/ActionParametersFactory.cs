/*
 * Builds the parameter object for one task action by switching on the action and passing each
 * constructor only the arguments that action uses; all other arguments are ignored. The culture is
 * captured from the calling thread when this runs, so a Detect built on a worker thread carries
 * that thread's culture, not the UI's.
 */
using System.Globalization;
using System.Threading;
using AlvaLin;
using MyDownloader.Core;
using VideoDownloader.Model.Conversion;
using VideoDownloader.Model.Enums;
using VideoDownloader.Model.Interfaces;

namespace VideoDownloader.Model.ActionParameters
{
    public class ActionParametersFactory
    {
        public static IActionParameters CreateActionParameters(TaskAction actionName, SingleVideoInfo videoInfo, string outputFilename,
            QualityInfo qualityInfo = null, ConversionType conversionType = ConversionType.Unknown, 
            string inputFilename = null, bool useSniffer = false, PlaylistQuality playlistQuality = PlaylistQuality.FullHDQuality,
            IDownloader downloader = null, AbstractInfo abstractInfo = null)
        {
            // Stays null if the action has no case below, and that null is what the caller gets
            // back instead of an exception.
            IActionParameters targetParameters = null;
            // Only the Detect case uses this value.
            CultureInfo cultureInfo = Thread.CurrentThread.CurrentCulture;

            switch (actionName)
            {
                case TaskAction.Detect:
                    {
                        targetParameters = new DetectActionParameters(videoInfo, cultureInfo, playlistQuality, useSniffer);
                        break;
                    }
                case TaskAction.Restore:
                    {
                        targetParameters = new RestoreActionParameters(videoInfo, qualityInfo, outputFilename, abstractInfo);
                        break;
                    }
                case TaskAction.Download:
                    {
                        // Downloader and abstract info may be null here, since both default to
                        // null in this method's signature.
                        targetParameters = new DownloadActionParameters(videoInfo, qualityInfo, outputFilename, downloader, abstractInfo);
                        break;
                    }
                case TaskAction.Convert:
                    {
                        // Convert and Extract read inputFilename, which defaults to null, so
                        // callers must pass it for these two actions.
                        targetParameters = new ConvertActionParameters(inputFilename, outputFilename, conversionType, qualityInfo);
                        break;
                    }
                case TaskAction.Extract:
                    {
                        targetParameters = new ExtractActionParameters(inputFilename, outputFilename, qualityInfo);
                        break;
                    }
            }
            return targetParameters;
        }
    }
}
