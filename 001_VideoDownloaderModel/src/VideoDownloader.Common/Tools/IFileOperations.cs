/*
 * Declares one operation that removes the file with the given name.
 */
namespace VideoDownloader.Common.Tools
{
    public interface IFileOperations
    {
        void RemoveFile(string filename);
    }
}
