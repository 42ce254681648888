/*
 * Serializable container formats; MKV follows Unknown, so its value is 5.
 */
using System;

namespace VideoDownloader.Model.Enums
{
    [Serializable]
    public enum VideoFormat
    {
        MP4,
        FLV,
        GP3,
        WebM,
        Unknown,
		MKV
    }
}
