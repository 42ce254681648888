using System.Linq;
using System.Globalization;

namespace VideoDownloader.Model.Tools
{
    /// <summary>
    ///     Provides methods to get image path according to locale.
    /// </summary>
    public static class LocalizableImageHelper
    {
        private static readonly string[] supportedLanguages = {"RU", "FR", "DE", "ES", "BR", "IT", "JP"};

        /// <summary>
        /// Returns the image path according to the locale.
        /// </summary>
        /// <param name="pathFormat">The path format.</param>
        /// <returns>The localized path of the image.</returns>
        public static string GetLocalizedImagePath(string pathFormat)
        {
           var regionInfo = new RegionInfo(Common.ApplicationSettings.Instance.Culture); 

           // Matches the region part of the culture, so "pt-BR" gives "BR"; any unlisted region
           // falls back to "EN".
           var locale = supportedLanguages.Contains(regionInfo.TwoLetterISORegionName)
                   ? regionInfo.TwoLetterISORegionName
                   : "EN";

           // pathFormat needs a {0} slot: "flag_{0}.png" gives "flag_RU.png".
           return string.Format(pathFormat, locale);
        }
    }
}
