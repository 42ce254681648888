/*
 * One part of a partial class for an online extract subtask, built from video, quality and
 * output-file details; it exposes its progress as a total and declares its change and completion
 * events.
 */
using System;
using AlvaLin;
using VideoDownloader.Model.Actions;
using VideoDownloader.Model.Enums;
using VideoDownloader.Model.Errors;
using VideoDownloader.Model.Interfaces;

namespace VideoDownloader.Model.Subtasks
{
	public partial class OnlineExtractSubtask: ISubtask, IPausable, IProgressable, IStatefulProcess, IMultipleActions, 
									   IDownloadCompleted, IWaitable, IDownloadInfo
	{
		public OnlineExtractSubtask(SingleVideoInfo videoInfo, QualityInfo qualityInfo,
									string outputFile)
		{
			
		}

		/// <summary>
		/// Returns Progress unchanged, with no further weighting or combining.
		/// </summary>
		public double TotalProgress
		{
			get { return Progress; }
		}

		public event ActionChangedEventHandler ActionChanged;

		public event ProgressChangedEventHandler ProgressChanged;

		public event StateChangedEventHandler StateChanged;
		public event CompletedEventHandler Completed;
		public event DownloadCompletedEventHandler DownloadCompleted;
	}
}
