using System;
using Common.CodecProfiles;
using Common.Presets;
using DownloaderCommon;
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
