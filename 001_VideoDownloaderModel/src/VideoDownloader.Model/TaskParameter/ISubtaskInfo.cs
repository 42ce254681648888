/*
 * Describes one subtask: duration, title, URL, output name, site, chosen action and quality,
 * output type, export flag and thumbnail. Several members carry XML serialization attributes.
 */
using AlvaLin;
using System;
using System.Drawing;
using System.Xml.Serialization;
using VideoDownloader.Model.Enums;

namespace VideoDownloader.Model.TaskParameter
{
    public interface ISubtaskInfo
    {
        TimeSpan Duration { get; set; }
        string Title { get; set; }
        string Url { get; set; }
        string OutputName { get; set; }
        /// <summary>
        /// Tagged with the XML element name Site, not SiteID.
        /// </summary>
        [XmlElement("Site")]
        SiteID SiteID { get; set; }
        TaskAction SelectedAction { get; set; }
        /// <summary>
        /// The quality, both extraction flags, the RTMP flag and the thumbnail are tagged
        /// XmlIgnore.
        /// </summary>
        [XmlIgnore]
        QualityInfo SelectedQuality { get; set; }
        [XmlIgnore]
        bool UseOnlineExtractionIfAvailable { get; set; }
        [XmlIgnore]
        bool IsForcedOfflineExtract { get; set; }
        [XmlIgnore]
        bool IsRTMPTask { get; set; }
        OutputType OutputType { get; set; }
        bool NeedToExportToiTunes { get; set; }
        /// <summary>
        /// These four are read-only, unlike SelectedAction above, which can be set.
        /// </summary>
        bool IsAdult { get; }
        bool IsOnlineExtraction { get; }
        bool IsAutomationEnabled { get; }
        TaskAction Action { get; }

        [XmlIgnore]
        Bitmap Thumbnail { get; set; }
        AbstractInfo AbstractInfo { get; set; }
    }
}
