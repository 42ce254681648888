namespace VideoDownloader.Model.Enums
{
    public enum TaskStatus
    {
        Initializing,
        /// <summary>
        ///  Task is paused from downloading process. 
        /// </summary>
        PausedDownloading,
        Downloading,
        Converting,
        Extracting,
        /// <summary>
        ///  Task is paused from converting process.
        /// </summary>
        PausedConverting,
        Finished,
        Stopped,
        Error,
    }
}
