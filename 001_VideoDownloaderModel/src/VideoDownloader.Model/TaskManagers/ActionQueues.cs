/*
 * Runs bounded work queues: each queue holds items, watches its collection and item events, and
 * recomputes which items may run whenever something changes. QueueN subscribes to each added
 * item's ready and completed events, and those events, plus collection changes that pass the
 * settings filter, call RequestUpdate. RequestUpdate climbs to the root parent queue, or at the
 * root passes MaxWorkingTasks through InvokeViaDispatcher to UpdateQueue. UpdateQueue walks queued
 * items in collection order, granting each the remaining slots via Continue and telling working
 * items past the limit to Wait. QueueSettings decides which items and which changes count for a
 * queue, and ActionQueues exposes three shared queues built on it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace VideoDownloader.Model.TaskManagers
{

    /// <summary>
    /// Wraps one QueueN per kind of action as shared static instances; the conversion queue allows
    /// one working task at a time, while detect and restore take the default of four.
    /// </summary>
    public class ActionQueues
    {

        public static readonly ActionQueues Conversions = new ActionQueues(QueueSettings.ConversionsQueue, 1);
        public static readonly ActionQueues Detect = new ActionQueues(QueueSettings.DetectQueue);
        public static readonly ActionQueues Restore = new ActionQueues(QueueSettings.RestoreQueue);

        private readonly QueueN<IQueueItem> _queue;

        /// <summary>
        /// Private, so only the three static queues exist; maxTasks becomes the inner queue's
        /// initial working limit.
        /// </summary>
        private ActionQueues(IQueueSettings settings, int maxTasks = 4)
        {
            _queue = new QueueN<IQueueItem>(settings, maxTasks);
        }

        public void Add(IQueueItem item)
        {
            _queue.Add(item);
        }

        public void Remove(IQueueItem item)
        {
            _queue.Remove(item);
        }

        /// <summary>
        /// Forwards to the inner queue; the setter requests no update, so a new limit takes effect
        /// at the next item event or collection change.
        /// </summary>
        public int MaxWorkingTasks
        {
            get { return _queue.MaxWorkingTasks; }
            set { _queue.MaxWorkingTasks = value; }
        }
    }

    /// <summary>
    /// Holds items in an observable collection guarded by _lock and decides which may run; when
    /// given a parent, it delegates every update request upward.
    /// </summary>
    public class QueueN<T> : IHierarchicalQueueN, VideoDownloader.Model.IWaitable where T : IQueueItem
    {

        /// <summary>
        /// Zero disables limiting: UpdateQueue then lets every queued item continue with zero free
        /// slots instead of stopping at a limit.
        /// </summary>
        public int MaxWorkingTasks { get; set; }
        private bool QueueEnabled { get { return MaxWorkingTasks != 0; } }

        private readonly IQueueSettings _settings;

        public System.Collections.ObjectModel.ObservableCollection<T> Tasks { get; private set; }

        public int WorkingTasksCount
        {
            get { return Count(task => _settings.IsTaskWorking(task)); }
        }

        /// <summary>
        /// Null for a root queue; when set, RequestUpdate hands the update to the parent instead of
        /// running locally.
        /// </summary>
        private readonly IHierarchicalQueueN _parent;
        /// <summary>
        /// Guards Tasks for the query helpers and mutations; Monitor locks are reentrant, so when
        /// Add or Remove fires a change that reaches UpdateQueue synchronously, its nested lock
        /// succeeds on the same thread.
        /// </summary>
        private readonly object _lock = new object();

        public QueueN(IQueueSettings settings, int workingTasksCount = 4, IHierarchicalQueueN parent = null)
        {
            // Negative limits are clamped to zero, which disables limiting rather than blocking
            // every item.
            MaxWorkingTasks = workingTasksCount < 0 ? 0 : workingTasksCount;
            _settings = settings;
            _parent = parent;

            Tasks = new System.Collections.ObjectModel.ObservableCollection<T>();
            // Collection changes drive updates, filtered by the settings in QueueChanged.
            Tasks.CollectionChanged += QueueChanged;
        }

        /// <summary>
        /// Reads the count without taking the lock, unlike the predicate overload.
        /// </summary>
        public int Count() { return Tasks.Count; }

        /// <summary>
        /// Copies matches into a new list while locked, so callers can enumerate the result after
        /// the lock is released.
        /// </summary>
        public IEnumerable<T> Where(Func<T, bool> predicate)
        {
            lock (_lock)
            {
                List<T> result = new List<T>(Tasks.Count);

                result.AddRange(Tasks.Where(predicate));

                return result;
            }
        }

        public double Sum(Func<T, double> selector)
        {
            lock (_lock)
            {
                return Tasks.Sum(selector);
            }
        }

        public bool Any(Func<T, bool> predicate)
        {
            lock (_lock)
            {
                return Tasks.Any(predicate);
            }
        }

        public bool All(Func<T, bool> predicate)
        {
            lock (_lock)
            {
                return Tasks.All(predicate);
            }
        }

        /// <summary>
        /// Enumerable.Average throws InvalidOperationException on an empty sequence, so this needs
        /// at least one item.
        /// </summary>
        public double Average(Func<T, double> selector)
        {
            lock (_lock)
            {
                return Tasks.Average(selector);
            }
        }

        public int Count(Func<T, bool> predicate)
        {
            lock (_lock)
            {
                return Tasks.Count(predicate);
            }
        }

        /// <summary>
        /// The action runs while the lock is held, so it must not wait on another thread that needs
        /// this lock.
        /// </summary>
        public void ForEach(Action<T> proc)
        {
            lock (_lock)
            {
                foreach (T task in Tasks)
                {
                    proc(task);
                }
            }
        }

        /// <summary>
        /// Subscribing before insertion means an item that signals ready or completed straight away
        /// already triggers an update; the insertion itself raises Add, which the stock settings
        /// react to.
        /// </summary>
        public void Add(T item)
        {
            SubscribeToQueueItem(item);

            lock (_lock)
            {
                Tasks.Add(item);
            }
        }

        /// <summary>
        /// Unsubscribes first so a removed item's later events no longer reach this queue; removing
        /// an absent item still detaches the handlers.
        /// </summary>
        public void Remove(T item)
        {
            UnsubscribeFromQueueItem(item);

            lock (_lock)
            {
                Tasks.Remove(item);
            }
        }

        /// <summary>
        /// ObservableCollection.Clear raises a Reset change, which none of the three stock settings
        /// list, so clearing runs no update under them.
        /// </summary>
        public void Clear()
        {
            lock (_lock)
            {
                foreach (T task in Tasks)
                    UnsubscribeFromQueueItem(task);
                Tasks.Clear();
            }
        }

        /// <summary>
        /// Swaps in a fresh collection instead of clearing, so no change event fires for the old
        /// items; the handler moves to the new collection so later changes still drive updates.
        /// </summary>
        public void Destroy()
        {
            lock (_lock)
            {
                foreach (T task in Tasks)
                    UnsubscribeFromQueueItem(task);
                Tasks.CollectionChanged -= QueueChanged;
                Tasks = new System.Collections.ObjectModel.ObservableCollection<T>();
                Tasks.CollectionChanged += QueueChanged;
            }
        }

        /// <summary>
        /// Raises a Move change, which only settings listing Move (such as MoveRemoveActions) react
        /// to; since UpdateQueue walks items in collection order, position decides who gets slots
        /// first.
        /// </summary>
        public void Move(int oldIndex, int newIndex)
        {
            lock (_lock)
            {
                Tasks.Move(oldIndex, newIndex);
            }
        }

        public void Insert(int index, T item)
        {
            SubscribeToQueueItem(item);

            lock (_lock)
            {
                Tasks.Insert(index, item);
            }
        }

        /// <summary>
        /// Only the root of a hierarchy runs UpdateQueue, so one recomputation covers the whole
        /// tree.
        /// </summary>
        public void RequestUpdate()
        {
            if (_parent != null)
            {
                _parent.RequestUpdate();
            }
            else
            {
                InvokedUpdateQueue();
            }
        }

        private void QueueChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (_settings.IsReactOnAction(e.Action))
            {
                RequestUpdate();
            }
        }

        protected void SubscribeToQueueItem(T item)
        {
            item.QueueItemCompleted += QueueItemCompleted;
            item.QueueItemReadyToStart += QueueItemReadyToStart;
        }

        protected void UnsubscribeFromQueueItem(T item)
        {
            item.QueueItemCompleted -= QueueItemCompleted;
            item.QueueItemReadyToStart -= QueueItemReadyToStart;
        }

        private void QueueItemReadyToStart(object sender, EventArgs e)
        {
            RequestUpdate();
        }

        private void QueueItemCompleted(object sender, EventArgs e)
        {
            RequestUpdate();
        }

        /// <summary>
        /// The base runs the change synchronously with the current limit; an override can run it
        /// elsewhere and pass the count it wants used.
        /// </summary>
        protected virtual void InvokeViaDispatcher(Func<int, int> changeQueue)
        {
            changeQueue(MaxWorkingTasks);
        }

        protected void InvokedUpdateQueue()
        {
            InvokeViaDispatcher(UpdateQueue);
        }

        /// <summary>
        /// A count of zero means use MaxWorkingTasks; returns the running total of what the items'
        /// Continue calls reported.
        /// </summary>
        private int UpdateQueue(int count = 0)
        {
            int queuedTasks = 0;
            int queueLimit = (count == 0) ? MaxWorkingTasks : count;

            lock (_lock)
            {
                IEnumerable<T> queuedTasksCollection = GetQueuedTasks();
                foreach (T task in queuedTasksCollection)
                {
                    // Example: with a limit of 2 and three queued items whose Continue returns 1
                    // each, the first two raise the total to 2, so the third meets 2 >= 2 and is
                    // told to Wait if working, then skipped either way. With the queue disabled,
                    // this branch never runs.
                    if (queuedTasks >= queueLimit && QueueEnabled)
                    {
                        if (_settings.IsTaskWorking(task))
                        {
                            task.Wait();
                        }

                        continue;
                    }

                    // Remaining budget handed to the item; a disabled queue passes 0.
                    int freeSlots = QueueEnabled ? queueLimit - queuedTasks : 0;
                    queuedTasks += task.Continue(freeSlots);
                }
            }

            return queuedTasks;
        }

        /// <summary>
        /// Lazy, so it is evaluated inside the caller's lock; yields items of this queue's action
        /// in a working or waiting state, in collection order.
        /// </summary>
        private IEnumerable<T> GetQueuedTasks()
        {
            return Tasks.Where(task => _settings.IsTaskWorking(task) || _settings.IsTaskWaiting(task));
        }

        /// <summary>
        /// Tells every working item of this queue to Wait, leaving waiting items untouched.
        /// </summary>
        public void Wait()
        {
            lock (_lock)
            {
                IEnumerable<T> workingTasks = GetQueuedTasks().Where(task => _settings.IsTaskWorking(task));
                foreach (T task in workingTasks)
                {
                    task.Wait();
                }
            }
        }

        /// <summary>
        /// Lets a caller grant this queue a slot budget; negative counts skip the update and return
        /// 0, while 0 falls back to MaxWorkingTasks.
        /// </summary>
        public int Continue(int count)
        {
            return count < 0 ? 0 : UpdateQueue(count);
        }
    }

    /// <summary>
    /// An item belongs to a queue only when its CurrentAction equals the queue's action and its
    /// State is in the matching state set; the settings also list which collection changes trigger
    /// an update.
    /// </summary>
    public class QueueSettings : IQueueSettings
    {
        public static readonly QueueSettings ConversionsQueue = new QueueSettings(
            VideoDownloader.Model.Enums.TaskAction.Convert,
            VideoDownloader.Model.State.QueueWaitingStates,
            VideoDownloader.Model.State.QueueWorkingStates, new List<System.Collections.Specialized.NotifyCollectionChangedAction>
                {
                    System.Collections.Specialized.NotifyCollectionChangedAction.Add,
                    System.Collections.Specialized.NotifyCollectionChangedAction.Remove
                });

        public static readonly QueueSettings DetectQueue = new QueueSettings(
            VideoDownloader.Model.Enums.TaskAction.Detect,
            VideoDownloader.Model.State.QueueWaitingStates,
            VideoDownloader.Model.State.QueueWorkingStates, new List<System.Collections.Specialized.NotifyCollectionChangedAction>
                {
                    System.Collections.Specialized.NotifyCollectionChangedAction.Add,
                    System.Collections.Specialized.NotifyCollectionChangedAction.Remove
                });

        public static readonly QueueSettings RestoreQueue = new QueueSettings(
            VideoDownloader.Model.Enums.TaskAction.Restore,
            VideoDownloader.Model.State.QueueWaitingStates,
            VideoDownloader.Model.State.QueueWorkingStates, new List<System.Collections.Specialized.NotifyCollectionChangedAction>
                {
                    System.Collections.Specialized.NotifyCollectionChangedAction.Add,
                    System.Collections.Specialized.NotifyCollectionChangedAction.Remove
                });

        /// <summary>
        /// Reusable reaction lists for the constructor's last argument; the stock instances above
        /// build their own Add and Remove lists.
        /// </summary>
        public static readonly List<System.Collections.Specialized.NotifyCollectionChangedAction> AddRemoveActions = new List<System.Collections.Specialized.NotifyCollectionChangedAction>
            {
                System.Collections.Specialized.NotifyCollectionChangedAction.Add,
                System.Collections.Specialized.NotifyCollectionChangedAction.Remove
            };

        public static readonly List<System.Collections.Specialized.NotifyCollectionChangedAction> MoveRemoveActions = new List<System.Collections.Specialized.NotifyCollectionChangedAction>
            {
                System.Collections.Specialized.NotifyCollectionChangedAction.Move,
                System.Collections.Specialized.NotifyCollectionChangedAction.Remove
            };

        public static readonly List<System.Collections.Specialized.NotifyCollectionChangedAction> RemoveActions = new List<System.Collections.Specialized.NotifyCollectionChangedAction>
            {
                System.Collections.Specialized.NotifyCollectionChangedAction.Remove
            };

        private readonly VideoDownloader.Model.Enums.TaskAction _workingTaskType;
        private readonly IEnumerable<VideoDownloader.Model.State> _workingStates;
        private readonly IEnumerable<VideoDownloader.Model.State> _waitingStates;
        private readonly IEnumerable<System.Collections.Specialized.NotifyCollectionChangedAction> _collectionChangedActions;

        private bool IsTaskMatchAction(IQueueItem task)
        {
            return task.CurrentAction == _workingTaskType;
        }

        private static bool IsTaskMatchStates(IQueueItem task, IEnumerable<VideoDownloader.Model.State> states)
        {
            return states.Contains(task.State);
        }

        public bool IsTaskWaiting(IQueueItem task)
        {
            return IsTaskMatchAction(task) && IsTaskMatchStates(task, _waitingStates);
        }

        public bool IsTaskWorking(IQueueItem task)
        {
            return IsTaskMatchAction(task) && IsTaskMatchStates(task, _workingStates);
        }

        public bool IsReactOnAction(System.Collections.Specialized.NotifyCollectionChangedAction action)
        {
            return _collectionChangedActions.Contains(action);
        }

        /// <summary>
        /// Argument order is waiting states before working states, matching how the static
        /// instances pass them.
        /// </summary>
        public QueueSettings(VideoDownloader.Model.Enums.TaskAction workingTaskType, IEnumerable<VideoDownloader.Model.State> waitingStates, IEnumerable<VideoDownloader.Model.State> workingStates, IEnumerable<System.Collections.Specialized.NotifyCollectionChangedAction> collectionChangedActions)
        {
            _workingTaskType = workingTaskType;
            _waitingStates = waitingStates;
            _workingStates = workingStates;
            _collectionChangedActions = collectionChangedActions;
        }
    }
}
