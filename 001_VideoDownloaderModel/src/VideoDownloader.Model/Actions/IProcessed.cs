/*
 * Read-only pair of doubles reporting amount processed and current speed.
 */
namespace VideoDownloader.Model.Actions
{
    public interface IProcessed
    {
        double Processed { get; }
        double Speed { get; }
    }
}
