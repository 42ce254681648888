namespace VideoDownloader.Model.Errors
{
    /// <summary>
    /// Errors of the tools a subtask needs
    /// </summary>
    public enum ErrorStates : uint
    {
        FFmpegNotFound = 0x00000016
    }
}
