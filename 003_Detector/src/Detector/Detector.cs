using System.Collections.Generic;
using System.Threading;
using ValriNo;
using GlobalSettings;
using FMMediaSourceLib;

namespace AlvaLin
{
    public class Detector : IDetector
    {
        public bool Open(SingleVideoInfo info, DetectMode level)
        {
            m_needProcess = (int)info.VideoLink.Count;
            m_videoInfo = info;

            DetectorHelper.AssingProtocol(m_videoInfo);

            if (level == DetectMode.Restore)
                level = DetectMode.http;

            if (HttpGen.Instance().UseProxy && (level == DetectMode.ffmpeg))
                level = DetectMode.http;

            if ((level == DetectMode.http) || (level == DetectMode.ffmpeg))
            {
                ProcessDetect(info, level);
            }
            else if (level == DetectMode.auto)
            {
                AutoDetectHelper.Detect(info, out level);
                Open(info, level);
            }
            return true;
        }

        private void ProcessDetect(SingleVideoInfo info, DetectMode level)
        {
            foreach (QualityInfo m_qualityInfo in new List<QualityInfo>(info.VideoLink))
            {
                if ((level == DetectMode.http) || ((level == DetectMode.ffmpeg) && (m_qualityInfo.m_protocol == Protocol.RTMP)))
                {
                    ThreadPool.QueueUserWorkItem(o => { ProcessDetectResult(DetectorHelper.ProcessNormalDetect(m_qualityInfo)); });
                }
                else
                {
                    MediaSourceFile mSource = new MediaSourceFile();
                    ThreadPool.QueueUserWorkItem(o => { ProcessDetectResult(DetectorHelper.ProcessFFMpegDetect(m_qualityInfo, mSource)); });
                }
            }
        }

        private void ProcessDetectResult(DetectorHelper.DetectResult r)
        {
            lock (m_lock)
            {
                if (r.isAlive)
                {
                    if (m_videoInfo.m_duration == 0)
                        m_videoInfo.m_duration = r.duration;
                }
                else
                    m_videoInfo.VideoLink.Remove(r.QualityInfo);

                m_needProcess--;
            }
        }

        public bool isCompleted
        {
            get
            {
                return m_needProcess == 0;
            }
        }

        public uint Error
        {
            get { return 0; }
        }

        private SingleVideoInfo m_videoInfo;
        private int m_needProcess = -1;
        private object m_lock = new object();
    }
}
