/*
 * Extends MediaConverter with an AddBranding override that wraps the current media source in an
 * outro image advertisement. It builds that from a localized logo path, the source and the
 * selected preset, and stores the result back in _mediaSource.
 */
namespace VideoDownloader.Model.Conversion
{
    using AlvaLin;

    using FMMediaFormatsLib;

    using VideoDownloader.Model.Tools;

    public class BrandingMediaConverter : MediaConverter
    {
        public BrandingMediaConverter(string inputFilePath, string outputFilePath, ConversionType convertTo, QualityInfo info)
            : base(inputFilePath, outputFilePath, convertTo, info)
        {   
        }

        protected override void AddBranding()
        {
            this._mediaSource = this.AddOldOutroImageAdvertising(
                LocalizableImageHelper.GetLocalizedImagePath("DravotoVideoDownloader\\Resources\\BrandingLogo\\{0}.png"),
                this._mediaSource,
                this._selectedPreset);
        }
    }
}
