/*
 * Starts an operation from a format string filled with variadic arguments.
 */
namespace VideoDownloader.Model
{
    public interface IFfmpegHelper
    {
        void Start(string format, params object[] arguments);
    }
}
