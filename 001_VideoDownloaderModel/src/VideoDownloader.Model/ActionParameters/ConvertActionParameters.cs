/*
 * Carries the inputs for a conversion action: the source file, the conversion type and the
 * quality. The output name is stored in the inherited ResultFilename.
 */
using AlvaLin;
using VideoDownloader.Model.Conversion;

namespace VideoDownloader.Model.ActionParameters
{
    public class ConvertActionParameters : DefaultActionParameters
    {
        public string InputFilename { get; private set; }
        public ConversionType ConversionType { get; private set; }
        /// <summary>
        /// Unlike the other two properties, QualityInfo has a public setter, so it can be replaced
        /// after construction.
        /// </summary>
        public QualityInfo QualityInfo { get; set; }

        public ConvertActionParameters(string inputFilename, string outputFilename, ConversionType conversionType, QualityInfo qualityInfo)
        {
            InputFilename = inputFilename;
            ConversionType = conversionType;
            QualityInfo = qualityInfo;
            ResultFilename = outputFilename;
        }
    }
}
