/*
 * Checks whether each link of one video is alive, running every check on a thread-pool thread and
 * removing the links that fail. Open settles the mode, sets the pending counter to the link count
 * and queues one work item per link. Each work item reports back through ProcessDetectResult,
 * which holds m_lock while it removes a dead link, records the duration and decrements the
 * counter. Callers poll isCompleted until the counter reaches zero.
 */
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
            // The counter is set before any work is queued, so no worker can decrement it before
            // it holds the full count.
            m_needProcess = info.VideoLink.Count;
            m_videoInfo = info;

            DetectorHelper.AssignProtocol(m_videoInfo);

            // Restore is handled exactly like http.
            if (level == DetectMode.Restore)
                level = DetectMode.http;

            // While a proxy is in use, ffmpeg mode is replaced by http mode.
            if (HttpGen.Instance().UseProxy && (level == DetectMode.ffmpeg))
                level = DetectMode.http;

            if ((level == DetectMode.http) || (level == DetectMode.ffmpeg))
            {
                ProcessDetect(info, level);
            }
            else if (level == DetectMode.auto)
            {
                // Auto mode resolves to a concrete mode for the site and re-enters Open, which
                // resets the counter and the protocols again. Any other mode value queues no work.
                AutoDetectHelper.Detect(info, out level);
                Open(info, level);
            }
            return true;
        }

        private void ProcessDetect(SingleVideoInfo info, DetectMode level)
        {
            // The loop walks a copy because workers remove dead entries from info.VideoLink while
            // this loop may still be running.
            foreach (QualityInfo qualityInfo in new List<QualityInfo>(info.VideoLink))
            {
                // RTMP links never go to ffmpeg. They take the normal check, which reports any
                // non-HTTP link alive without contacting the server.
                if ((level == DetectMode.http) || ((level == DetectMode.ffmpeg) && (qualityInfo.m_protocol == Protocol.RTMP)))
                {
                    ThreadPool.QueueUserWorkItem(o => { ProcessDetectResult(DetectorHelper.ProcessNormalDetect(qualityInfo)); });
                }
                else
                {
                    // Each ffmpeg work item gets its own media source instance.
                    MediaSourceFile mediaSource = new MediaSourceFile();
                    ThreadPool.QueueUserWorkItem(o => { ProcessDetectResult(DetectorHelper.ProcessFFMpegDetect(qualityInfo, mediaSource)); });
                }
            }
        }

        private void ProcessDetectResult(DetectorHelper.DetectResult result)
        {
            lock (m_lock)
            {
                if (result.isAlive)
                {
                    // Only the first alive result with a nonzero duration is kept. HTTP checks
                    // report 0, so they never stop a later ffmpeg result from setting it.
                    if (m_videoInfo.m_duration == 0)
                        m_videoInfo.m_duration = result.duration;
                }
                else
                    m_videoInfo.VideoLink.Remove(result.QualityInfo);

                // The counter is decremented last and inside the lock, so isCompleted turns true
                // only after the final removal is done.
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
        /// <summary>
        /// The value -1 keeps isCompleted false until Open is called. An empty link list sets it to
        /// 0, so the detector is complete at once.
        /// </summary>
        private int m_needProcess = -1;
        private object m_lock = new object();
    }
}
