/*
 * One part of a partial class declaring the events a convert-with-join subtask raises when its
 * action, progress, state, completion or download completion changes.
 */
using AlvaLin;
using VideoDownloader.Model.Actions;
using VideoDownloader.Model.Enums;
using VideoDownloader.Model.Errors;
using VideoDownloader.Model.Interfaces;

namespace VideoDownloader.Model.Subtasks
{
	public partial class ConvertWithJoinSubtask: ISubtask, IPausable, IProgressable, IStatefulProcess, IMultipleActions, IDownloadCompleted, IWaitable
	{
		public event ActionChangedEventHandler ActionChanged;

		public event ProgressChangedEventHandler ProgressChanged;

		public event StateChangedEventHandler StateChanged;
		public event CompletedEventHandler Completed;
		/// <summary>
		/// This event fulfils IDownloadCompleted.
		/// </summary>
		public event DownloadCompletedEventHandler DownloadCompleted;
	}
}
