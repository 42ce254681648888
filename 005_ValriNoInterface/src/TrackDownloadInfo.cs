/*
 * Describes one track to download: its type, its number and the per-sample sizes found while
 * demuxing.
 */
using System;
using System.Collections.Generic;
using FMMediaFormatsLib;

namespace AlvaLin
{
    public enum FM_TrackType
    {
        /// <summary>
        /// Video, audio, subtitle and other are separate bits; FM_TRACK_ALL is their OR: 0x10 |
        /// 0x20 | 0x40 | 0x80 = 0xF0.
        /// </summary>
        FM_TRACK_VIDEO          = 0x000010,
        FM_TRACK_AUDIO          = 0x000020,
        FM_TRACK_SUBTITLE       = 0x000040,
        FM_TRACK_OTHER          = 0x000080,
        FM_TRACK_MAX_NUMBER     = 0x000090,
        FM_TRACK_ALL            = 0x0000F0
    }

    public sealed class TrackDownloadInfo
    {        
        public FM_TrackType TrackType { get; set; }
        public UInt32 TrackNumber { get; set; }

        public class DemuxInfoType
        {   
            public List<Int32> SampleSizeInfo { get; set; }
        }

        public DemuxInfoType DemuxInfo { get; set; }

        public TrackDownloadInfo()
        {
            // DemuxInfo always exists after construction, but its SampleSizeInfo list stays null
            // until assigned.
            DemuxInfo = new DemuxInfoType();
        }
    }
}
