/*
 * A Wait call plus Continue, which takes and returns an int count.
 */
namespace VideoDownloader.Model
{
    public interface IWaitable
    {
        void Wait();
        int Continue(int count);
    }
}
