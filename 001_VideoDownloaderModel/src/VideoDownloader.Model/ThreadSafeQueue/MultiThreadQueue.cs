/*
 * Runs queued actions one at a time, in the order they were queued, on a thread-pool thread. That
 * thread starts only when none is already draining the queue. Queue and Run share the queue and
 * the _running flag under one lock.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace VideoDownloader.Model.ThreadSafeQueue
{
    /// <summary>
    /// An action that a queue runs
    /// </summary>
    public class QueueAction : IQueueAction
    {
        private readonly Action _action;

        public QueueAction(Action action)
        {
            _action = action;
        }

        public void Execute()
        {
            _action();
        }
    }

    /// <summary>
    /// Runs the queued actions one after another, in their order, on a worker thread
    /// </summary>
    public class MultiThreadQueue
    {
        private readonly Queue<IQueueAction> _actions = new Queue<IQueueAction>();
        /// <summary>
        /// True while a worker is draining the queue; it is read and written only under the lock on
        /// _actions.
        /// </summary>
        private bool _running;

        public void Queue(QueueAction action)
        {
            lock (_actions)
            {
                _actions.Enqueue(action);
                // A worker is already running and will dequeue this action, so no second worker
                // starts and the order is kept.
                if (_running)
                    return;
                _running = true;
            }
            // The worker is started outside the lock; the flag set above stops later calls from
            // starting another one meanwhile.
            ThreadPool.QueueUserWorkItem(_ => Run());
        }

        private void Run()
        {
            while (true)
            {
                IQueueAction action;
                lock (_actions)
                {
                    if (_actions.Count == 0)
                    {
                        // Cleared under the same lock as the enqueue, so an action queued right
                        // after this sees false and starts a new worker instead of being left in
                        // the queue.
                        _running = false;
                        return;
                    }
                    action = _actions.Dequeue();
                }
                // Runs outside the lock, so Queue can add actions while this one is executing.
                action.Execute();
            }
        }
    }
}
