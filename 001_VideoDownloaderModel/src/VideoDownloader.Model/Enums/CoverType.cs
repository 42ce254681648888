/*
 * Two cover modes: Normal, the zero default, and Safe.
 */
namespace VideoDownloader.Model.Enums
{
    public enum CoverType
    {
        Normal,
        Safe
    }
}
