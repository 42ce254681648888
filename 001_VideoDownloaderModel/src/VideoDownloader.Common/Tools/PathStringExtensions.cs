using System;
using System.IO;

namespace VideoDownloader.Common.Tools
{
    public static class PathStringExtensions
    {
        /// <summary>
        /// Makes sure the folder of the file exists; false when it cannot be made
        /// </summary>
        public static bool EnsureFolder(this string path)
        {
            try
            {
                var folder = Path.GetDirectoryName(Path.GetFullPath(path));
                if (!string.IsNullOrEmpty(folder))
                    Directory.CreateDirectory(folder);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
