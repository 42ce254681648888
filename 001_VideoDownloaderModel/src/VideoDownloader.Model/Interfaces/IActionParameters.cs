/*
 * Exposes only the name of the file an action produces.
 */
namespace VideoDownloader.Model.Interfaces
{
    public interface IActionParameters
    {
        string ResultFilename { get; }
    }
}
