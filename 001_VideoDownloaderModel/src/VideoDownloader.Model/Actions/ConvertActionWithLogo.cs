/*
 * Conversion action that differs from ConvertAction only by building a BrandingMediaConverter from
 * the input file, conversion type, quality info and an output path passed through InitOutputFile.
 */
using VideoDownloader.Common.Tools;
using AlvaLin;
using VideoDownloader.Model.Conversion;

namespace VideoDownloader.Model.Actions
{
    public class ConvertActionWithLogo : ConvertAction
    {
        public ConvertActionWithLogo( string inputFile, string outputFile, ConversionType conversionType, QualityInfo info )
            : base( inputFile, outputFile, conversionType, info ) { }

        protected override MediaConverterBase CreateConverter()
        {
            return new BrandingMediaConverter( _inputFile, InitOutputFile(_outputFile), _conversionType, _info );
        }
    }
}
