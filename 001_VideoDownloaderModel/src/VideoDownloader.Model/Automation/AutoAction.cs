namespace VideoDownloader.Model.Automation
{
    /// <summary>
    /// What the automation does with a video it takes
    /// </summary>
    public enum AutoAction
    {
        /// <summary>
        /// Underlying values follow member order: Download 0, Extract 1, Convert 2.
        /// </summary>
        Download,
        Extract,
        Convert
    }
}
