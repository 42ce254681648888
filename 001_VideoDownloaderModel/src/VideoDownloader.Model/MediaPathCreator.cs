/*
 * Builds file paths for intermediate media: sibling paths for the separate audio and video parts
 * of an output file, and random names inside a download temp folder.
 */
using System.IO;

namespace VideoDownloader.Model
{
    public class MediaPathCreator
    {
        private readonly string _tempFolderName;

        public MediaPathCreator(string tempFolderName)
        {
            _tempFolderName = tempFolderName;
        }

        public static string CreateAudioPath(string outputFilename)
        {
            return CreatePathWithFileSuffix(outputFilename, "audio");
        }

        public static string CreateVideoPath(string outputFilename)
        {
            return CreatePathWithFileSuffix(outputFilename, "video");
        }

        /// <summary>
        /// Only builds the path; no folder or file is created, and each call produces a new random
        /// name.
        /// </summary>
        public static string CreateRandomPathInTempFolder()
        {
            return Path.Combine(Path.GetTempPath(), ModelResources.DownloaderTempFolderName, Path.GetRandomFileName());
        }

        /// <summary>
        /// Inserts the suffix before the extension: an output of C:\out\clip.mp4 gives
        /// C:\out\clipaudio.mp4 or C:\out\clipvideo.mp4. When Path.GetDirectoryName returns null,
        /// as for a root path, the result is an empty string.
        /// </summary>
        private static string CreatePathWithFileSuffix(string outputFilename, string suffix)
        {
            var directory = Path.GetDirectoryName(outputFilename);
            if (directory != null)
            {
                return Path.Combine(directory, Path.GetFileNameWithoutExtension(outputFilename) + suffix + Path.GetExtension(outputFilename));
            }
            return string.Empty;
        }
    }
}
