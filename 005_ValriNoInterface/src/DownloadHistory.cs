/*
 * Keeps a list of completed downloads and stores it as XML in the one file named at construction.
 * Callers build entries from a QualityInfo and SingleVideoInfo pair, add them through Downloads,
 * and call Save to write the whole list. Load replaces the in-memory list with the file's
 * contents, so entries added before Load are lost.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;

namespace AlvaLin
{
    [Serializable]
    public sealed class DownloadHistory
    {
        private readonly String filename;

        [Serializable]
        public struct DownloadHistoryItem
        {
            public string PageUrl { get; set; }

            public string Title { get; set; }

            public FormatType Format { get; set; }

            public long Size { get; set; }

            public long Duration { get; set; }

            public DateTime DownloadCompletedTime { get; set; }

            public DownloadHistoryItem(QualityInfo qInfo, SingleVideoInfo vInfo) : this()
            {
                PageUrl = vInfo.m_url;
                Title = vInfo.m_title;
                Format = qInfo.m_formatType;
                Size = qInfo.m_size;
                Duration = vInfo.m_duration;
                // The timestamp is taken in UTC when the entry is built, not when the history is
                // saved.
                DownloadCompletedTime = DateTime.UtcNow;
            }
        }

        public IList<DownloadHistoryItem> Downloads { get { return m_downloads; } }
        private IList<DownloadHistoryItem> m_downloads = new List<DownloadHistoryItem>();

        public DownloadHistory(String filename)
        {
            // Whitespace-only names are rejected as well as null and empty ones.
            if(String.IsNullOrWhiteSpace(filename))
                throw new ArgumentNullException("Filename is null or empty!");
            this.filename = filename;
        }

        public void Load()
        {
            XmlSerializer serializer = new XmlSerializer(typeof(List<DownloadHistoryItem>));
            // FileMode.Open throws when the file does not exist yet, so Load before the first Save
            // fails.
            using (FileStream stream = new FileStream(filename, FileMode.Open, FileAccess.Read))
            {
                this.m_downloads = (List<DownloadHistoryItem>)serializer.Deserialize(stream);
            }
        }

        public void Save()
        {
            XmlSerializer serializer = new XmlSerializer(typeof(List<DownloadHistoryItem>));
            // FileMode.Create truncates an existing file, so each Save rewrites the full list.
            using (FileStream stream = new FileStream(filename, FileMode.Create, FileAccess.Write))
            {
                serializer.Serialize(stream, this.m_downloads);
            }
        }
    }
}
