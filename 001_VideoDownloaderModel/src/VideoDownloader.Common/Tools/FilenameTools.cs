/*
 * Makes file names usable: strips the characters a file name may not contain, and finds a free
 * path by adding a numbered suffix.
 */
using System.IO;
using System.Linq;

namespace VideoDownloader.Common.Tools
{
    public static class FilenameTools
    {
        public static string RemoveInvalidCharsFromFileName(string fileName)
        {
            // Null gives an empty string, not an exception.
            if (fileName == null)
                return string.Empty;
            // The explicit characters are added to the platform's list so separators, wildcards
            // and quotes are always removed; any duplicates do no harm.
            var invalid = Path.GetInvalidFileNameChars().Concat(new[] { '\\', '/', ':', '*', '?', '"', '<', '>', '|' }).ToArray();
            // For example, " a:b?.mp4 " becomes "ab.mp4": invalid characters are dropped, then
            // surrounding white space is trimmed.
            return new string(fileName.Where(c => !invalid.Contains(c)).ToArray()).Trim();
        }

        /// <summary>
        /// Gives a path that does not exist yet: name (1).ext, name (2).ext, ... when the file exists
        /// </summary>
        public static string AddIndexToExistingFile(string path)
        {
            if (!File.Exists(path))
                return path;
            var directory = Path.GetDirectoryName(path) ?? string.Empty;
            var name = Path.GetFileNameWithoutExtension(path);
            var extension = Path.GetExtension(path);
            // For example, if clip.mp4 and clip (1).mp4 both exist, the loop tries 1, then 2, and
            // returns clip (2).mp4 in the same folder.
            var index = 1;
            string result;
            do
            {
                result = Path.Combine(directory, string.Format("{0} ({1}){2}", name, index++, extension));
            }
            while (File.Exists(result));
            return result;
        }
    }
}
