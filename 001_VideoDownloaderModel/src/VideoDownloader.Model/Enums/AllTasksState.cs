/*
 * Names four combined states: working, paused, completed or error.
 */
namespace VideoDownloader.Model.Enums
{
    public enum AllTasksState
    {
        Working,
        Paused,
        Completed,
        Error,
    }
}
