/*
 * Turns a culture name into a short language code for the site. The stored name is matched against
 * each SupportedCulture value's description, falling back to sxx when none match. The resulting
 * value is then mapped to a code: four values have fixed codes, the rest use the first two
 * characters of their description.
 */
namespace VideoDownloader.Tools
{
    using System;
    using VideoDownloader.Model;
    using VideoDownloader.Model.Enums;

    /// <summary>
    /// Site culture
    /// </summary>
    public class SiteCulture : ISiteCulture
    {
         private readonly string _culture;

         public SiteCulture(string culture)
        {
            _culture = culture;
        }
        public string GetSiteLanguageCodeByCulture()
        {
            // An unmatched or null name reaches the switch as sxx.
            return GetSiteLanguageCodeByCulture(GetSupportedCulture(_culture));
        }

        /// <summary>
        /// Convert supportedculture to site language code
        /// </summary>
        public static string GetSiteLanguageCodeByCulture(SupportedCulture culture)
        {
            switch (culture)
            {
                case SupportedCulture.jp:
                    return "jp";
                case SupportedCulture.gr:
                    return "gr";
                case SupportedCulture.br:
                    return "br";
                case SupportedCulture.zhTw:
                case SupportedCulture.twHk:
                    return "tw";
                default:
                    // Covers sxx and every value without its own case; a description shorter than
                    // two characters makes Substring throw.
                    return culture.GetDescription().Substring(0, 2);
            }
        }
        private static SupportedCulture GetSupportedCulture(string cultureName)
        {
            // Exact, case-sensitive comparison; the first match in Enum.GetValues order wins.
            foreach (SupportedCulture language in Enum.GetValues(typeof(SupportedCulture)))
            {
                if (cultureName == language.GetDescription())
                {
                    return language;
                }
            }

            return SupportedCulture.sxx;
        }
    }
}
