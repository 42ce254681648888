using System;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading;
using AlvaLin;
using GlobalSettings;
using FMMediaSourceLib;

namespace ValriNo
{
    public static class DetectorHelper
    {
        public static void AssingProtocol(SingleVideoInfo vInfo)
        {
            foreach (QualityInfo qInfo in vInfo.VideoLink)
                AssingProtocol(ref qInfo.m_protocol, qInfo.m_url);
        }

        public static void AssingProtocol(ref Protocol protocol, string p)
        {
            Match m = Regex.Match(p, @"^https?://");
            if (m.Success)
            {
                protocol = AlvaLin.Protocol.HTTP;
                return;
            }

            m = Regex.Match(p, @"^rtmp.?://");
            if (m.Success)
                protocol = AlvaLin.Protocol.RTMP;
        }

        internal class DetectResult
        {
            internal bool isAlive;
            internal QualityInfo QualityInfo;
            internal long duration = 0;
        }

        internal static DetectResult ProcessNormalDetect(QualityInfo l)
        {
            DetectResult m_result = new DetectResult();

            m_result.isAlive = true;
            m_result.QualityInfo = l;
            if (l.m_protocol == Protocol.HTTP)
            {
                HttpWebRequest request = null;

                request = HttpGen.Instance().CreateRequest(l.m_url, SerializeableCookie.Convert(l.m_cookie));
                request.Timeout = 30000; // 30 сек ждем ответа
                HttpWebResponse response = null;
                try
                {
                    response = HttpGen.Instance().GetResponse(request);
                }
                catch (Exception)
                {
                    m_result.isAlive = false;
                }

                if (m_result.isAlive)
                {
                    l.m_size = response.ContentLength;
                    response.Close();
                }
            }
            return m_result;
        }

        internal static DetectResult ProcessFFMpegDetect(QualityInfo l, MediaSourceFile source)
        {
            DetectResult m_result = new DetectResult();

            m_result.QualityInfo = l;
            m_result.isAlive = source.Open(l.m_url) == 0;
            if (m_result.isAlive)
            {
                m_result.duration = source.DurationOriginal / 1000000;
                var video = source.GetTrackCodecFormat(0, 0) as FMMediaFormatsLib.FormatCodecVideo;
                var audio = source.GetTrackCodecFormat(1, 0) as FMMediaFormatsLib.FormatCodecAudio;
                if (video != null)
                    l.m_video = new FormatCodecVideoAdapter(video);
                if (audio != null)
                    l.m_audio = new FormatCodecAudioAdapter(audio);
                if (l.m_protocol == Protocol.HTTP)
                    l.m_size = GetFileLength(l);
                source.Close();
            }
            return m_result;
        }

        private static long GetFileLength(QualityInfo qInfo)
        {
            long m_size = 0;
            try
            {
                HttpWebRequest m_request = null;
                m_request = HttpGen.Instance().CreateRequest(qInfo.m_url, SerializeableCookie.Convert(qInfo.m_cookie));
                m_request.UserAgent = "Mozilla/4.0 (compatible; MSIE 7.0; Windows NT 6.0)";
                m_request.Accept = "text/html,application/xhtml+xml,application/xml;q=0.9,*/*;q=0.8";
                using (HttpWebResponse response = HttpGen.Instance().GetResponse(m_request))
                {
                    m_size = response.ContentLength;
                }
            }
            catch
            {
                m_size = 0;
            }
            return m_size;

        }

        private static object m_lock = new object();

        private static void DownloadHeader(QualityInfo qInfo, string filename, long count, ref long filesize)
        {
            HttpWebRequest m_request = null;

            m_request = HttpGen.Instance().CreateRequest(qInfo.m_url, SerializeableCookie.Convert(qInfo.m_cookie));
            m_request.UserAgent = "Mozilla/4.0 (compatible; MSIE 7.0; Windows NT 6.0)";
            m_request.Accept = "text/html,application/xhtml+xml,application/xml;q=0.9,*/*;q=0.8";

            using (HttpWebResponse response = HttpGen.Instance().GetResponse(m_request))
            {
                filesize = response.ContentLength;
                using (Stream sourceStream = response.GetResponseStream())
                {
                    Byte[] data = new Byte[count];
                    Int32 bytesRead = 0;
                    Int32 totalBytesRead = 0;
                    using (FileStream destinationStream = new FileStream(filename, FileMode.Open, FileAccess.Write))
                    {
                        while ((bytesRead = sourceStream.Read(data, totalBytesRead, data.Length - totalBytesRead)) != 0)
                        {
                            totalBytesRead += bytesRead;
                        }
                        destinationStream.Write(data, 0, totalBytesRead);
                    }
                }
            }
        }
    }
}
