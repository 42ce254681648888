/*
 * Helpers the detector's workers use to classify link protocols and to test whether a link is
 * reachable. A link is tested either with an HTTP request or by opening it as a media source. Each
 * check returns a DetectResult that pairs the link with its alive flag and a duration. The checks
 * also write size and codec details straight onto the QualityInfo they were given. AssignProtocol
 * has to run first, because both checks branch on m_protocol.
 */
using System;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading;
using AlvaLin;
using VideoDownloader.Common;
using GlobalSettings;
using FMMediaSourceLib;

namespace ValriNo
{
    public static class DetectorHelper
    {
        public static void AssignProtocol(SingleVideoInfo vInfo)
        {
            foreach (QualityInfo qInfo in vInfo.VideoLink)
                AssignProtocol(ref qInfo.m_protocol, qInfo.m_url);
        }

        public static void AssignProtocol(ref Protocol protocol, string url)
        {
            Match m = Regex.Match(url, @"^https?://");
            if (m.Success)
            {
                protocol = AlvaLin.Protocol.HTTP;
                return;
            }

            m = Regex.Match(url, @"^rtmp.?://");
            if (m.Success)
                protocol = AlvaLin.Protocol.RTMP;
        }

        /// <summary>
        /// The duration stays 0 unless an ffmpeg probe succeeds.
        /// </summary>
        internal class DetectResult
        {
            internal bool isAlive;
            internal QualityInfo QualityInfo;
            internal long duration = 0;
        }

        internal static DetectResult ProcessNormalDetect(QualityInfo qualityInfo)
        {
            DetectResult result = new DetectResult();

            result.isAlive = true;
            result.QualityInfo = qualityInfo;
            // Links that are not HTTP are reported alive without any request being made.
            if (qualityInfo.m_protocol == Protocol.HTTP)
            {
                HttpWebRequest request = HttpGen.Instance().CreateRequest(qualityInfo.m_url, SerializeableCookie.Convert(qualityInfo.m_cookie));
                request.Timeout = 30000; // 30 сек ждем ответа
                HttpWebResponse response = null;
                try
                {
                    response = HttpGen.Instance().GetResponse(request);
                }
                catch (Exception)
                {
                    // Any exception from the request marks the link dead. The response is read
                    // only when the request succeeded.
                    result.isAlive = false;
                }

                if (result.isAlive)
                {
                    // ContentLength is -1 when the server sends no length header.
                    qualityInfo.m_size = response.ContentLength;
                    response.Close();
                }
            }
            return result;
        }

        internal static DetectResult ProcessFFMpegDetect(QualityInfo qualityInfo, MediaSourceFile source)
        {
            DetectResult result = new DetectResult();

            result.QualityInfo = qualityInfo;
            // An Open result of 0 means success. Any other code marks the link dead and skips the
            // probe and the Close call.
            result.isAlive = source.Open(qualityInfo.m_url) == 0;
            if (result.isAlive)
            {
                // Integer division drops the remainder. For example, 90,700,000 becomes 90.
                result.duration = source.DurationOriginal / 1000000;
                // Only the first video track and the first audio track are read. A missing track,
                // or one of another format type, yields null and leaves the existing m_video or
                // m_audio unchanged.
                var video = source.GetTrackCodecFormat(StreamType.Video, 0) as FMMediaFormatsLib.FormatCodecVideo;
                var audio = source.GetTrackCodecFormat(StreamType.Audio, 0) as FMMediaFormatsLib.FormatCodecAudio;
                if (video != null)
                    qualityInfo.m_video = new FormatCodecVideoAdapter(video);
                if (audio != null)
                    qualityInfo.m_audio = new FormatCodecAudioAdapter(audio);
                if (qualityInfo.m_protocol == Protocol.HTTP)
                    qualityInfo.m_size = GetFileLength(qualityInfo);
                source.Close();
            }
            return result;
        }

        /// <summary>
        /// Sends a GET with fixed User-Agent and Accept headers and disposes the response without
        /// reading its body. Any failure gives 0, and a missing length header gives -1.
        /// </summary>
        private static long GetFileLength(QualityInfo qInfo)
        {
            long size = 0;
            try
            {
                HttpWebRequest request = HttpGen.Instance().CreateRequest(qInfo.m_url, SerializeableCookie.Convert(qInfo.m_cookie));
                request.UserAgent = "Mozilla/4.0 (compatible; MSIE 7.0; Windows NT 6.0)";
                request.Accept = "text/html,application/xhtml+xml,application/xml;q=0.9,*/*;q=0.8";
                using (HttpWebResponse response = HttpGen.Instance().GetResponse(request))
                {
                    size = response.ContentLength;
                }
            }
            catch
            {
                size = 0;
            }
            return size;

        }

        private static object m_lock = new object();

        private static void DownloadHeader(QualityInfo qInfo, string filename, long count, ref long filesize)
        {
            HttpWebRequest request = HttpGen.Instance().CreateRequest(qInfo.m_url, SerializeableCookie.Convert(qInfo.m_cookie));
            request.UserAgent = "Mozilla/4.0 (compatible; MSIE 7.0; Windows NT 6.0)";
            request.Accept = "text/html,application/xhtml+xml,application/xml;q=0.9,*/*;q=0.8";

            using (HttpWebResponse response = HttpGen.Instance().GetResponse(request))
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
