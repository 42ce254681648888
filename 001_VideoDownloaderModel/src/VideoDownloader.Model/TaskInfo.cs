/*
 * Holds what a task or subtask shows and works on as plain settable properties. The two read-only
 * properties are derived from SelectedAction, so setting the action also changes what
 * IsOnlineExtraction and Action return.
 */
using System;
using System.Drawing;
using AlvaLin;
using VideoDownloader.Model.Enums;
using VideoDownloader.Model.TaskParameter;

namespace VideoDownloader.Model
{
    /// <summary>
    /// What a task or subtask shows and works on: title, url, site, output and the chosen action
    /// </summary>
    [Serializable]
    public class TaskInfo : ISubtaskInfo
    {
        public TimeSpan Duration { get; set; }
        public string Title { get; set; }
        public string Url { get; set; }
        public string OutputName { get; set; }
        public SiteID SiteID { get; set; }
        public TaskAction SelectedAction { get; set; }
        public QualityInfo SelectedQuality { get; set; }
        public bool UseOnlineExtractionIfAvailable { get; set; }
        public bool IsForcedOfflineExtract { get; set; }
        public bool IsRTMPTask { get; set; }
        public OutputType OutputType { get; set; }
        public bool NeedToExportToiTunes { get; set; }
        public bool IsAdult { get; set; }
        public bool IsAutomationEnabled { get; set; }
        public Bitmap Thumbnail { get; set; }
        public AbstractInfo AbstractInfo { get; set; }

        public bool IsOnlineExtraction
        {
            // True only when all three hold: for example, Extract with
            // UseOnlineExtractionIfAvailable true but IsForcedOfflineExtract also true gives
            // false.
            get { return SelectedAction == TaskAction.Extract && UseOnlineExtractionIfAvailable && !IsForcedOfflineExtract; }
        }

        /// <summary>
        /// Returns SelectedAction itself and has no setter, so it changes only through
        /// SelectedAction.
        /// </summary>
        public TaskAction Action
        {
            get { return SelectedAction; }
        }
    }
}
