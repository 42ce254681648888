/*
 * Converts a byte count to binary megabytes: 3145728 bytes gives 3.
 */
namespace VideoDownloader.Tools
{
    public static class FileSizeTools
    {
        public static double BytesToMegabytes(double bytes)
        {
            return bytes / (1024d * 1024d);
        }
    }
}
