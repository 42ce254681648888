/*
 * Contract for getting the site's short language code for a culture.
 */
namespace VideoDownloader.Tools
{
    public interface ISiteCulture
    {
        string GetSiteLanguageCodeByCulture();
    }
}
