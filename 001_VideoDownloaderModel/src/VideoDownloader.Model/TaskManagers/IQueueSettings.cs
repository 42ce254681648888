/*
 * IQueueSettings lets a queue ask whether an item is waiting or working, and which
 * collection-change actions it reacts to. IHierarchicalQueueN adds RequestUpdate to IWaitable.
 */
using VideoDownloader.Model.Actions;
using System.Collections.Specialized;

namespace VideoDownloader.Model.TaskManagers
{
    public interface IQueueSettings
    {
        bool IsTaskWaiting(IQueueItem task);
        bool IsTaskWorking(IQueueItem task);
        bool IsReactOnAction(NotifyCollectionChangedAction action);
    }

    public interface IHierarchicalQueueN : IWaitable
    {
        void RequestUpdate();
    }
}
