/*
 * Playlist quality levels and a visitor over two selection result kinds.
 */
namespace VideoDownloader.Model
{
    public enum PlaylistQuality
    {
        /// <summary>
        /// Being 0, this is the enum's default value.
        /// </summary>
        FullHDQuality = 0,
        HDQuality,
        DVDQuality,
        TVQuality,
        MobileQuality,
        AudioOnly
    }

    public interface ISelectionResultVisitor
    {
        void Visit(PlaylistSelectionResult selectionResult);
        void Visit(VideoSelectionResult selectionResult);
    }
}
