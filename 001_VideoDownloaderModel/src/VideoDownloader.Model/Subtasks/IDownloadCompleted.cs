/*
 * Lets subtasks announce, through one event, that their download has finished.
 */
using System;

namespace VideoDownloader.Model.Subtasks
{
	public delegate void DownloadCompletedEventHandler(object sender, EventArgs e);
	
	public interface IDownloadCompleted
	{
		event DownloadCompletedEventHandler DownloadCompleted;
	}
}
