namespace VideoDownloader.Model.Actions
{
    /// <summary>
    /// Extraction of the audio track on the site's side. Only its type is named (ActionExtensions): nothing here
    /// creates it, since the online extraction subtask is not part of this library.
    /// </summary>
    public abstract class OnlineExtractAction
    {
    }
}
