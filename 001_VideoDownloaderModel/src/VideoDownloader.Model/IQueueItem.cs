/*
 * Queue entry combining state, playback, waiting, action-change and completion contracts, plus a
 * running-task count.
 */
using VideoDownloader.Model.Actions;
using VideoDownloader.Model.Subtasks;

namespace VideoDownloader.Model
{
    public interface IQueueItem : IStatefulProcess, IPlayable, IWaitable, IMultipleActions, IQueueItemCompleted
    {
        int WorkingTasksCount { get; }
    }
}
