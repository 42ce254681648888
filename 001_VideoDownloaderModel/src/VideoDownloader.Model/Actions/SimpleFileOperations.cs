/*
 * Implements IFileOperations by delegating removal to FileOperations.RemoveFile with 500 as its
 * second argument.
 */
using VideoDownloader.Common.Tools;
using VideoDownloader.Model;
namespace VideoDownloader.Model.Actions
{
    public class SimpleFileOperations : IFileOperations
    {
        public void RemoveFile( string filename )
        {
            FileOperations.RemoveFile(filename, 500);
        }
    }
}
