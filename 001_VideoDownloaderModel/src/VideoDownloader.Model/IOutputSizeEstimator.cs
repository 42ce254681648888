/*
 * Contract for estimating output sizes, either from parsed links or from explicit bitrates plus a
 * list of durations. DefaultVideoSize takes a PlaylistQuality in place of bitrates, with the
 * conversion type defaulting to Unknown.
 */
using System.Collections.Generic;
using VideoDownloader.Model.Conversion;
using VideoDownloader.Model.Parsing;

namespace VideoDownloader.Model
{
    public interface IOutputSizeEstimator
    {
        double AudioSize(IEnumerable<Link> links);
        double AudioSize(double audioBitrate, IEnumerable<double> durations);
        double VideoSize(IEnumerable<Link> links, ConversionType conversionType);
        double VideoSize(double videoBitrate, double audioBitrate, IEnumerable<double> durations);
        double DefaultVideoSize(IEnumerable<double> durations, PlaylistQuality quality, ConversionType type=ConversionType.Unknown);
    }
}
