/*
 * Builds the concrete action for a TaskAction from a parameters object that must be the matching
 * parameters type. Detect, restore and convert actions are also added to their ActionQueues list
 * before they are returned. Download lets a visitor over the quality info pick the action, and
 * extract builds an offline extract action directly; neither is queued here. Unrecognised action
 * types yield null.
 */
using VideoDownloader.Model;
using VideoDownloader.Model.Actions;
using VideoDownloader.Model.ErrorHandlers;
using AlvaLin;
using System;
using VideoDownloader.Model.ActionParameters;
using VideoDownloader.Model.Enums;
using VideoDownloader.Model.Interfaces;
using VideoDownloader.Model.TaskManagers;

namespace VideoDownloader.Model.Actions
{
    public class ActionFactory
    {
        public static IAction CreateAction(TaskAction actionType, IActionParameters actionParameters)
        {
            IAction result;

            switch (actionType)
            {
                case TaskAction.Detect:
                    // The as-cast gives null for parameters of the wrong type, so a mismatch
                    // surfaces here as an ArgumentException.
                    var detectParameters = actionParameters as DetectActionParameters;
                    if (detectParameters == null)
                        throw new ArgumentException();

                    result = new DetectAction(detectParameters);
                    // The action is queued as soon as it is created, so the caller gets back an
                    // action already registered in the detect queue.
                    ActionQueues.Detect.Add(result as IQueueItem);
                    break;
                case TaskAction.Restore:
                    var restoreParameters = actionParameters as RestoreActionParameters;
                    if (restoreParameters == null)
                        throw new ArgumentException();

                    result = new RestoreAction(restoreParameters);
                    ActionQueues.Restore.Add(result as IQueueItem);
                    break;
                case TaskAction.Download:
                    var downloadParameters = actionParameters as DownloadActionParameters;
                    if (downloadParameters == null)
                        throw new ArgumentException();

                    // Each download action gets its own error handler instance.
                    IErrorHandler errorHandler = new DownloaderErrorHandler();
                    // The segment count is read from application settings when the action is
                    // built, and temporary media paths are placed under the downloader temp folder
                    // name.
                    var qualityInfoActionCreator = new QualityInfoActionCreator(downloadParameters.VideoInfo,
                            errorHandler,
                            downloadParameters.IsPersistent,
                            downloadParameters.PersistentDownloader,
                            downloadParameters.ResultFilename,
                            new MediaPathCreator(ModelResources.DownloaderTempFolderName),
                            Common.ApplicationSettings.Instance.SegmentsCount,
                            new SimpleFileOperations());

                    //create correct download action
                    downloadParameters.QualityInfo.Visit(qualityInfoActionCreator);
                    // The action is read only after Visit has run; the concrete QualityInfo type
                    // decides which download action the creator set.
                    result = qualityInfoActionCreator.DownloadAction;
                    break;
                case TaskAction.Convert:
                    var convertParameters = actionParameters as ConvertActionParameters;
                    if (convertParameters == null)
                        throw new ArgumentException();

                    result = new ConvertAction(
                        convertParameters.InputFilename,
                        convertParameters.ResultFilename,
                        convertParameters.ConversionType,
                        convertParameters.QualityInfo);

                    // Only conversions go to the Conversions queue.
                    ActionQueues.Conversions.Add(result as IQueueItem);
                    break;
                case TaskAction.Extract:
                    var extractParameters = actionParameters as ExtractActionParameters;
                    if (extractParameters == null)
                        throw new ArgumentException();
                    var errHandler = new OfflineExtractErrorHandler();
                    // Extraction always builds the offline variant, passing the audio codec ID
                    // taken from the quality info.
                    result = new OfflineExtractAction(extractParameters.InputFilename, extractParameters.ResultFilename,
                                                      extractParameters.QualityInfo.m_audio.CodecID, errHandler);
                    break;
                default:
                    // Unhandled action types return null instead of throwing, so callers must
                    // check the result.
                    result = null;
                    break;
            }

            return result;
        }
    }
}
