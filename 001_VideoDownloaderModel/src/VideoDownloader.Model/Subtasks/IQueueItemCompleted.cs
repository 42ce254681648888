/*
 * Lets a queue item raise two events, completed and ready-to-start, each with its own delegate
 * taking a sender and EventArgs.
 */
using System;

namespace VideoDownloader.Model.Subtasks
{
	public interface IQueueItemCompleted
	{
		event QueueItemCompletedEventHandler QueueItemCompleted;
		event QueueItemReadyToStartEventHandler QueueItemReadyToStart;
	}

	public delegate void QueueItemCompletedEventHandler(object sender, EventArgs e);

	public delegate void QueueItemReadyToStartEventHandler(object sender, EventArgs e);
}
