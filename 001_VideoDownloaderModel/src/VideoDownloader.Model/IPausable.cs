/*
 * Two-call contract for suspending and resuming an operation.
 */
namespace VideoDownloader.Model
{
    public interface IPausable
    {
        void Pause();
        void Resume();
    }
}
