/*
 * Chooses and builds the subtask that carries out one video download together with its follow-up
 * step. Single videos go through a builder whose build method is picked by the selected action,
 * with a separate branch for persisted tasks. Playlist items instead get an ordered list of
 * actions that is handed to a compositor. Where no filename is given, the selection's output path
 * is used.
 */
using VideoDownloader.Common.Features;
using AlvaLin;
using AlvaLin.BusinessLogic.Advantage;
using System;
using System.Collections.Generic;
using VideoDownloader.Model.Enums;
using VideoDownloader.Model.TaskParameter;

namespace VideoDownloader.Model.Subtasks
{
    /// <summary>
    /// Class for creating task parts (subtask)
    /// </summary>
	public static class SubtaskFactory
	{
	    /// <summary>
	    /// Resolved once, when the class is first used, and shared by all calls.
	    /// </summary>
	    private static readonly IBusinessFeature _fvdBrandingFeature = Common.ServiceContainer.Resolve<FvdBrandingFeature>();

		/// <summary>
		/// Creates a simple subtask
		/// </summary>
		/// <param name="subtaskInfo"> Container that contains info related for sutask </param>
		/// <param name="selectionResult"> Container thatcontains selection info </param>
		/// <param name="qualityInfo"> Container that contains qualities for downloding </param>
		/// <param name="numberOfVideoInList"> Number of current video in list</param>
		/// <param name="info"> Common video info </param>
		/// <param name="filename">File name</param>
		/// <param name="addBranding">Branding flag </param>
		public static ISubtask CreateSubtask(ISubtaskInfo subtaskInfo,
			AbstractSelectionResult selectionResult, 
									   QualityInfo qualityInfo, 
									   int numberOfVideoInList, 
									   SingleVideoInfo info,
			                           string filename = null, bool addBranding = false)
	    {
	        // Missing or non-persistent parameters take the path that may add branding; persisted
	        // tasks take the other path.
	        if (selectionResult.PersistentParameters == null || 
                !selectionResult.PersistentParameters.IsPersistent)
	            return CreateOldStyleSubtask(subtaskInfo,
	                selectionResult,
	                filename,
	                qualityInfo,
	                numberOfVideoInList,
	                info,
	                addBranding);
	        // Persisted tasks use the same builder setup, but no branding decision is made on this
	        // path.
	        return CreatePersistentSubtask(subtaskInfo,
	            selectionResult,
	            filename,
	            qualityInfo,
	            numberOfVideoInList,
	            info,
	            addBranding);
	    }

		/// <summary>
		/// Create a simple subtask for playlist
		/// </summary>
		/// <param name="subtaskInfo"> Container that contains info related for sutask </param>
		/// <param name="selectionResult"> Container thatcontains selection info </param>
		/// <param name="qualityInfo"> Container that contains qualities for downloding </param>
		/// <param name="info"> Common video info </param>
		/// <param name="filename">Filename</param>
		/// <param name="playlistQuality">Object that contains information about video quality</param>
		public static ISubtask CreatePlaylistSubtask(ISubtaskInfo subtaskInfo,
                                       AbstractSelectionResult selectionResult,
                                       string filename,
                                       SingleVideoInfo info,
                                       PlaylistQuality playlistQuality,
                                       QualityInfo qualityInfo,
                                       PersistentParameters parameters)
	    {
	        // The list is filled in order: first a prefix of at most two steps chosen from the
	        // persisted state, then at most one final step chosen from the selected action.
	        var actions = new List<TaskAction>();
	        if (parameters != null && parameters.IsPersistent)
	        {
	            // A persisted task that is already finished yields a FinishedSubtask carrying only
	            // the size, and the action list is not used.
	            if (parameters.IsFinished)
	                return new FinishedSubtask(subtaskInfo, qualityInfo.m_size);
	            switch (parameters.StartAction)
	            {
	                // A task persisted at its conversion step gets no prefix, so only a Convert or
	                // Extract appended below remains in the list.
	                case TaskAction.Convert:
	                    break;
	                case TaskAction.Download:
	                // Download and Restore both resume through Restore then Download; any other
	                // persisted start action restarts with Detect then Download.
	                case TaskAction.Restore:
	                    actions.Add(TaskAction.Restore);
	                    actions.Add(TaskAction.Download);
	                    break;
	                default:
	                    actions.Add(TaskAction.Detect);
	                    actions.Add(TaskAction.Download);
	                    break;
	            }
	        }
	        else
	        {
	            // Without persistence, every playlist item starts by detecting and then
	            // downloading.
	            actions.Add(TaskAction.Detect);
	            actions.Add(TaskAction.Download);
	        }

	        // Other selected actions add nothing, leaving the list at its prefix. Example:
	        // persisted with StartAction Download and selected Convert gives Restore, Download,
	        // Convert; non-persistent with selected Extract gives Detect, Download, Extract.
	        switch (selectionResult.SelectedAction)
	        {
	            case TaskAction.Extract:
	                actions.Add(TaskAction.Extract);
	                break;
	            case TaskAction.Convert:
	                actions.Add(TaskAction.Convert);
	                break;
	        }
            // The persistence parameters passed in are forwarded, not the ones on selectionResult.
            return new ActionCompositor(actions, subtaskInfo, selectionResult, filename ?? selectionResult.OutputPath, info, playlistQuality, qualityInfo, parameters);
	    }

	    private static ISubtask CreateOldStyleSubtask(ISubtaskInfo subtaskInfo,
	                                                  AbstractSelectionResult selectionResult, 
                                                      string filename,
                                                      QualityInfo qualityInfo, 
                                                      int numberOfVideoInList, 
                                                      SingleVideoInfo info,
	                                                  bool addBranding)
	    {
	        // Branding applies only when the feature is applicable, the caller asked for it,
	        // automation is off and the action is not DownloadAudio. When it applies,
	        // ConvertWithLogo replaces the selected action.
	        var doAddBranding = _fvdBrandingFeature.IsApplicable() && addBranding;
	        doAddBranding = doAddBranding && !subtaskInfo.IsAutomationEnabled;
	        doAddBranding = doAddBranding &&
	                        selectionResult.SelectedAction !=
	                        TaskAction.DownloadAudio;
	        var action = doAddBranding ? TaskAction.ConvertWithLogo : selectionResult.SelectedAction;
	        var builder = new SubtaskBuilder().WithSubtaskInfo(subtaskInfo)
	            .WithSelectionResult(selectionResult)
	            .WithFileName(filename ?? selectionResult.OutputPath)
	            .WithQualityInfo(qualityInfo)
	            .WithInfo(info);
	        // Only the converting and extracting builds receive the video's number in the list.
	        // Download and DownloadAudio share the download-only build, and any other action
	        // throws NotSupportedException.
	        switch (action)
	        {
	            case TaskAction.ConvertWithLogo:
	                return builder.WithNumberOfVideoInList(numberOfVideoInList).BuildDownloadAndConvertWithLogo();
	            case TaskAction.Download:
	            case TaskAction.DownloadAudio:
	                return builder.BuildDownloadOnly();
	            case TaskAction.Extract:
	                return builder.WithNumberOfVideoInList(numberOfVideoInList)
	                              .BuildDownloadAndExtract();
	            case TaskAction.Convert:
	                return builder.WithNumberOfVideoInList(numberOfVideoInList)
	                              .BuildDownloadAndConvert();
	            default:
	                throw new NotSupportedException("Selected action is not supported");
	        }
	    }

	    private static ISubtask CreatePersistentSubtask(ISubtaskInfo subtaskInfo,
	        AbstractSelectionResult selectionResult,
	        string filename,
	        QualityInfo qualityInfo,
	        int numberOfVideoInList,
	        SingleVideoInfo info,
	        bool addBranding)
	    {
	        // The selected action is used as is, so ConvertWithLogo has no case here and would
	        // fall to the default and throw.
	        var action = selectionResult.SelectedAction;
	        var builder = new SubtaskBuilder().WithSubtaskInfo(subtaskInfo)
	            .WithSelectionResult(selectionResult)
	            .WithFileName(filename ?? selectionResult.OutputPath)
	            .WithQualityInfo(qualityInfo)
	            .WithInfo(info);
	        switch (action)
	        {
	            case TaskAction.Download:
	            case TaskAction.DownloadAudio:
	                return builder.BuildDownloadOnly();
	            case TaskAction.Extract:
	                return builder.WithNumberOfVideoInList(numberOfVideoInList)
	                    .BuildDownloadAndExtract();
	            case TaskAction.Convert:
	                return builder.WithNumberOfVideoInList(numberOfVideoInList)
	                    .BuildDownloadAndConvert();
	            default:
	                throw new NotSupportedException("Selected action is not supported");
	        }
	    }
	}
}
