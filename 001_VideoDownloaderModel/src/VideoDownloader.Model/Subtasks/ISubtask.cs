/*
 * Combines twelve capability interfaces into one subtask contract and adds total progress, size
 * and an ISubtaskInfo describing the item. Through IQueueItemCompleted, every subtask also raises
 * completed and ready-to-start events.
 */
using AlvaLin;
using VideoDownloader.Model.Actions;
using VideoDownloader.Model.Enums;
using VideoDownloader.Model.TaskParameter;

namespace VideoDownloader.Model.Subtasks
{
    public interface ISubtask : IAction, 
        IStatefulProcess,
        IPlayable,
        IProgressable, 
        IDownloadInfo,
        IProcessed,
        IQueueItem,
        IWaitable,
        IMultipleActions,
		IQueueItemCompleted,
        IPausable,
        ISizeChanged
    {
        double TotalProgress { get; }
        double Size { get; }
        ISubtaskInfo Info { get; }
    }
}
