/*
 * Defines a contract for things that can be started, stopped and restarted.
 */
namespace VideoDownloader.Model
{
    public interface IPlayable
    {
        /// <summary>
        /// Takes its parameters as a plain object, so callers may pass any type.
        /// </summary>
        void Start(object parameters);
        void Stop();
        void Restart();
    }
}
