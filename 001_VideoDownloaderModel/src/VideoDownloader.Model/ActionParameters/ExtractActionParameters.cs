/*
 * Carries the input file, output path (as ResultFilename) and quality for an Extract action; all
 * three are fixed after construction because the setters are private.
 */
using AlvaLin;

namespace VideoDownloader.Model.ActionParameters
{
    public class ExtractActionParameters : DefaultActionParameters
    {
        public ExtractActionParameters(string inputFilename,string outputFilename,QualityInfo qualityInfo)
        {
            InputFilename = inputFilename;
            ResultFilename = outputFilename;
            QualityInfo = qualityInfo;
        }

        public string InputFilename { get; private set; }
        public QualityInfo QualityInfo { get; private set; }
    }
}
