/*
 * Chooses how a video's links are to be checked from the site the video came from. For YouTube
 * content it also fills each link's audio and video parameters from the static mapping table.
 * Sites whose content may redirect to YouTube, found by a "youtube" substring in the redirect URL,
 * take the YouTube path. RuTube, VKontakte and the Rambler ids use plain HTTP, while ivi and any
 * unlisted site fall back to ffmpeg. Detector.Open calls Detect in auto mode and then reopens with
 * the mode returned here.
 */
using System;
using System.Linq;
using AlvaLin;
using GlobalSettings;


namespace ValriNo
{
    internal static class AutoDetectHelper
    {
        internal static void Detect(SingleVideoInfo vInfo, out DetectMode mode)
        {
            // This default guarantees the out parameter is assigned. It is also the result for ivi
            // and for every site without a case.
            mode = DetectMode.ffmpeg;
            switch (vInfo.m_siteID)
            {
                case SiteID.YouTube:
                    {
                        AssignMediaParamYouTube(vInfo);
                        mode = DetectMode.http;
                    } break;
                case SiteID.mail_ru:
                case SiteID.voyage_mail_ru:
                case SiteID.live_mail_ru:
                case SiteID.horo_mail_ru:
                    {
                        // The redirect test is a case-sensitive substring match. A null redirect
                        // URL falls through to ffmpeg.
                        if ((vInfo.m_redirectUrl != null) && vInfo.m_redirectUrl.Contains(@"youtube"))
                        {
                            AssignMediaParamYouTube(vInfo);
                            mode = DetectMode.http;
                        }
                        else
                        {
                            mode = DetectMode.ffmpeg;
                        }
                    } break;
                case SiteID.RuTube:
                    {
                        mode = DetectMode.http;
                    } break;
                case SiteID.VKontakte:
                    {
                        mode = DetectMode.http;
                    } break;
                case SiteID.VKontakte4:
                    {
                        mode = DetectMode.http;
                    } break;
                case SiteID.Rambler23:
                    {
                        mode = DetectMode.http;
                    } break;
                case SiteID.RamblerTop100:
                    {
                        mode = DetectMode.http;
                    } break;
                case SiteID.vesti:
                case SiteID.tv_pryamoj:
                    {
                        // Same rule as the mail_ru group: a YouTube redirect gets table parameters
                        // and http, anything else gets ffmpeg.
                        if ((vInfo.m_redirectUrl != null) && vInfo.m_redirectUrl.Contains(@"youtube"))
                        {
                            AssignMediaParamYouTube(vInfo);
                            mode = DetectMode.http;
                        }
                        else
                        {
                            mode = DetectMode.ffmpeg;
                        }
                    } break;
                case SiteID.KtoNaNovenkogo:
                    {
                        // The tests run in order: YouTube redirect, then rutube redirect, then the
                        // canUseFFMpegDetect flag. For example, a redirect containing both
                        // "youtube" and "rutube" takes the YouTube path.
                        if ((vInfo.m_redirectUrl != null) && vInfo.m_redirectUrl.Contains(@"youtube"))
                        {
                            AssignMediaParamYouTube(vInfo);
                            mode = DetectMode.http;
                        }
                        else
                        {
                            if ((vInfo.m_redirectUrl != null) && vInfo.m_redirectUrl.Contains(@"rutube"))
                            {
                                mode = DetectMode.http;
                            }
                            else
                            {
                                //not support ffmpeg bad files on server
                                if (!vInfo.canUseFFMpegDetect)
                                {
                                    mode = DetectMode.http;
                                }
                                else
                                {
                                    mode = DetectMode.ffmpeg;
                                }
                            }
                        }
                    } break;
                case SiteID.ivi:
                    {
                        mode = DetectMode.ffmpeg;
                    } break;
                default:
                    mode = DetectMode.ffmpeg;
                    break;
            }
        }

        /// <summary>
        /// Overwrites m_audio and m_video on every link with the table entries for its quality id.
        /// It always reads the YouTube table, even when the video's own site is mail_ru, vesti or
        /// another site.
        /// </summary>
        private static void AssignMediaParamYouTube(SingleVideoInfo vInfo)
        {
            for (int i = 0; i < vInfo.VideoLink.Count; i++)
            {
                QualityInfo qInfo = vInfo.VideoLink[i];
                try
                {
                    // A quality id missing from the table makes the indexer throw, and the error
                    // is rethrown as ArgumentException. Links processed before it keep their new
                    // values, and the exception propagates out of Detect and Open.
                    qInfo.m_audio = MappingTable.Audio[SiteID.YouTube][qInfo.m_qualityID];
                }
                catch
                {
                    // The message reports the link's own m_siteID, which may differ from the
                    // YouTube table that was searched.
                    throw new ArgumentException("Mode AUTO but MappingTable.Audio doesn't contain entry for SiteID : " + qInfo.m_siteID + ", QualityID : " + qInfo.m_qualityID);
                }
                try
                {
                    // Audio is assigned before this lookup, so a link that lacks only a video
                    // entry keeps its new audio parameters when the exception is raised.
                    qInfo.m_video = MappingTable.Video[SiteID.YouTube][qInfo.m_qualityID];
                }
                catch
                {
                    throw new ArgumentException("Mode AUTO but MappingTable.Video doesn't contain entry for SiteID : " + qInfo.m_siteID + ", QualityID : " + qInfo.m_qualityID);
                }
            }
        }
    }
}
