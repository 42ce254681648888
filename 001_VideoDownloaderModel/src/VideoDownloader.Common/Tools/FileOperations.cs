/*
 * Deletes a file or a whole folder, absorbing expected failures instead of throwing.
 */
using System;
using System.IO;
using System.Threading;

namespace VideoDownloader.Common.Tools
{
    public static class FileOperations
    {
        /// <summary>
        /// Removes the file, trying again until the timeout while it is still locked
        /// </summary>
        public static void RemoveFile(string path, int timeoutMs)
        {
            if (string.IsNullOrEmpty(path))
                return;
            // For example, a timeoutMs of 1000 allows about twenty retries 50 ms apart before
            // giving up; a timeout of 0 or less means a single try.
            var deadline = DateTime.Now.AddMilliseconds(timeoutMs);
            while (true)
            {
                try
                {
                    if (File.Exists(path))
                        File.Delete(path);
                    return;
                }
                catch (IOException)
                {
                    // An IOException, such as a file held open by another process, is retried
                    // until the deadline and then dropped silently.
                    if (DateTime.Now >= deadline)
                        return;
                    Thread.Sleep(50);
                }
                catch (UnauthorizedAccessException)
                {
                    // Access denied is not retried: the method returns and the file stays.
                    return;
                }
            }
        }

        /// <summary>
        /// Deletes recursively; a folder that vanishes during the call is ignored, while other
        /// exceptions, such as a locked file inside, reach the caller.
        /// </summary>
        public static void RemoveFolder(string path)
        {
            try
            {
                if (!string.IsNullOrEmpty(path) && Directory.Exists(path))
                    Directory.Delete(path, true);
            }
            catch (DirectoryNotFoundException)
            {
            }
        }
    }
}
