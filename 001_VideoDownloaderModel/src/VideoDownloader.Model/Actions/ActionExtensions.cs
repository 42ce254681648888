/*
 * Maps an action object to its TaskAction category by testing its runtime type in a fixed order,
 * and throws for anything unmatched.
 */
using System;
using VideoDownloader.Model.Actions;
using VideoDownloader.Model.Enums;

namespace VideoDownloader.Model.Actions
{
    public static class ActionExtensions
    {
        public static TaskAction ToTaskAction(this IAction action)
        {
            if (action is ConvertAction)
                return TaskAction.Convert;

            if (action is OnlineExtractAction || action is OfflineExtractAction)
                return TaskAction.Extract;

            if (action is DetectAction)
                return TaskAction.Detect;

            if (action is RestoreAction)
                return TaskAction.Restore;

            // This check comes last, so a type that also implements IDownloadAction but matches an
            // earlier test is classed by that earlier test.
            if (action is VideoDownloader.Model.Actions.IDownloadAction)
                return TaskAction.Download;

            throw new Exception("Unknown action");
        }
    }
}
