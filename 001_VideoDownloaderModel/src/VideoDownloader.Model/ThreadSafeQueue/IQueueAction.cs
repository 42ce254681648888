/*
 * Single-method unit of work, run by calling Execute.
 */
namespace VideoDownloader.Model.ThreadSafeQueue
{
    public interface IQueueAction
    {
        void Execute();
    }
}
