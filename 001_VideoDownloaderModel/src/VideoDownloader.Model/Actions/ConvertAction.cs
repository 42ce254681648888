/*
 * Turns one downloaded input file into the output file, using the chosen conversion type and
 * quality info, through a MediaConverter built in the CreateConverter hook. The input file is
 * reported as the only temporary path, and DeleteInputFile removes it.
 */
using System.Collections.Generic;
using AlvaLin;
using VideoDownloader.Common.Tools;
using VideoDownloader.Model.Conversion;

namespace VideoDownloader.Model.Actions
{
    /// <summary>
    /// Converts a downloaded file to the chosen conversion type, then removes the downloaded file
    /// </summary>
    public class ConvertAction : ConvertActionBase
    {
        protected readonly string _inputFile;
        protected readonly ConversionType _conversionType;
        protected readonly QualityInfo _info;

        public ConvertAction(string inputFile, string outputFile, ConversionType conversionType, QualityInfo info)
            : base(outputFile)
        {
            _inputFile = inputFile;
            _conversionType = conversionType;
            _info = info;
            // CreateConverter reads the three fields above, so they are assigned before this call.
            InitializeMediaConverter();
        }

        protected override MediaConverterBase CreateConverter()
        {
            return new MediaConverter(_inputFile, InitOutputFile(_outputFile), _conversionType, _info);
        }

        public override List<string> TempPathes
        {
            // Returns a fresh list on each read, holding only the input file.
            get { return new List<string> { _inputFile }; }
        }

        protected override void DeleteInputFile()
        {
            FileOperations.RemoveFile(_inputFile, 500);
        }
    }
}
