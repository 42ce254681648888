/*
 * Lists the three automatic quality choices, each tagged with a LocalizableDescription key rather
 * than literal text. Because the enum is serializable, reordering members changes their stored
 * numeric values.
 */
using System;
using VideoDownloader.Common.CodecProfiles;
using VideoDownloader.Common.Presets;
using VideoDownloader.Model;
using AlvaLin;
using VideoDownloader.Model.Conversion;
using VideoDownloader.Model.Enums;
using VideoDownloader.Model.TaskParameter;

namespace VideoDownloader.Model.Automation
{
    [Serializable]
    public enum AutoQuality
    {
        [LocalizableDescription("LblBestQuality")]
        MaxQuality,
        [LocalizableDescription("LblOptimalParameters")]
        Optimal,
        [LocalizableDescription("LblMinSize")]
        MinSize,
    }
}
