/*
 * A task is itself an ISubtask that also maps each SingleVideoInfo to a QualityInfo. It can remove
 * a subtask, pass each item's info with a double to a callback, and make its files hidden.
 */
using System.Collections.Generic;
using VideoDownloader.Model.Subtasks;
using VideoDownloader.Model.Actions;
using System;
using AlvaLin;

namespace VideoDownloader.Model.Tasks
{
    public interface ITask: ISubtask
    {
        Dictionary<SingleVideoInfo, QualityInfo> VideoQualityInfoMap { get; }
        TaskType TaskType { get; }
        void Remove(ISubtask subtask);
        void ForEachItemsInfo(Action<TaskParameter.ISubtaskInfo, double> action);
        void MakeFilesHidden();
    }

    /// <summary>
    /// Says whether the task holds one video, episodes or a playlist.
    /// </summary>
    public enum TaskType
    {
        SingleVideo,
        Episodes,
        Playlist
    }
}
