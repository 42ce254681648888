/*
 * Parses a page URL into media info on a BackgroundWorker thread, reporting failures as a numeric
 * code instead of throwing. Open starts the worker, which finds the supported site for the URL,
 * checks that it is reachable, logs in where needed and asks the site to parse the page. When the
 * site reports a video hosted elsewhere, the work runs again on the redirect URL and then restores
 * the original URL and site into the result. Callers poll isCompleted and Error, and Cancel and
 * Close need the worker that Open creates.
 */
using System;
using AlvaLin;
using System.ComponentModel;
using ValriNo.SupportedSite;
using System.Net.Sockets;
using System.Net;

namespace ValriNo
{
    public class HtmlParser : IParser
    {
        public HtmlParser(string url)
        {
            m_url = url;
        }

        public void Open()
        {
            m_worker = new BackgroundWorker();
            m_worker.DoWork += m_worker_DoOpen;
            m_worker.RunWorkerCompleted += m_worker_OpenCompleted;
            m_worker.WorkerSupportsCancellation = true;
            m_worker.RunWorkerAsync(m_url);
        }

        public void Close()
        {
            m_worker.Dispose();
            m_worker = null;
        }

        public void Cancel()
        {
            m_worker.CancelAsync();
        }

        public uint Error
        {
            get
            {
                return m_error;
            }
        }

        public bool isCompleted
        {
            get
            {
                return m_isCompleted;
            }
        }

        public AbstractInfo MediaInfo
        {
            get { return m_info; }
        }

        public SiteID CurrentSite
        {
            get
            {
                // With no site resolved yet, the default SiteID is returned.
                SiteID site = default(SiteID);
                if (m_site != null)
                {
                    site = m_site.SiteID;
                }
                return site;
            }
        }

        void m_worker_OpenCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            m_isCompleted = true;
        }

        void m_worker_DoOpen(object sender, DoWorkEventArgs e)
        {
            // Reset on every run, including the nested run for a redirect, so a stale site or
            // error code does not leak into the new result.
            m_site = null;
            m_error = 0;
            GlobalSettings.HttpGen.Instance().ClearCookie();

            string url = e.Argument as string;

            try
            {
                // TryFind may rewrite url through ref, and the rewritten value is what IsAlive and
                // ProcessSite receive.
                HtmlParserHelper.TryFind(ref url, out m_site);
                HtmlParserHelper.IsAlive(url); 
            }
            catch (UnsupportedSiteException)
            {
                m_error = ParserError.UNSUPPORTED_SITE;
            }
            catch(SocketException ex)
            {
                //會拋socket exception
                m_error = ConnectionError.FromSocketException(ex);
            }
            catch (InternetNotConnectedException)
            {
                m_error = ConnectionError.NetworkDown;
            }
            catch (Exception)
            {
                // Any other failure while finding or probing the site counts as a bad input URL.
                m_error = ParserError.INPUT_URL_ERROR;
            }

            // Cancellation is only checked here, after the site lookup, so a parse that has
            // already started runs to the end.
            if (m_worker.CancellationPending)
            {
                e.Cancel = true;
                return;
            }

            // Zero means no error, so parsing only proceeds from a clean lookup.
            if (m_error == 0)
            {
                ProcessSite(url);
            }
        }

        private void ProcessSite(string url)
        {
            try
            {
                CheckLogin(m_site, url);
                if (m_error == 0)
                {
                    m_error = m_site.Parse(url, out m_info);
                    // The original URL and site are saved before the nested run, because that run
                    // replaces m_site, m_error and m_info.
                    if (m_error == ParserError.VIDEO_FROM_OTHER_SITE)
                    {
                        m_redirectInfo = new RedirectInfo();
                        m_redirectInfo.m_originalUrl = m_info.m_url;
                        m_redirectInfo.m_siteID = m_site.SiteID;
                        m_redirectInfo.m_redirectUrl = m_info.m_redirectUrl;
                        this.m_worker_DoOpen(this, new DoWorkEventArgs(m_info.m_redirectUrl));
                    }
                }
            }
            catch (ParserException)
            {
                m_error = ParserError.PARSING_ERROR;
            }
            catch (WebException ex)
            {
                m_error = ConnectionError.FromWebException(ex);
            }
            catch (SocketException ex)
            {
                m_error = ConnectionError.FromSocketException(ex);
            }
            catch (Exception)
            {
                m_error = ParserError.UNKNOWN_ERROR;
            }
            finally
            {
                // A nonzero code set by the site itself overrides whatever error was recorded
                // here, including success.
                if (m_site != null && m_site.Code != 0)
                {
                    m_error = m_site.Code;
                }

                // After a redirect, the result keeps the redirect URL but reports the URL and site
                // the caller started from. Clearing m_redirectInfo stops the outer call from
                // restoring the same values twice.
                if (m_redirectInfo != null)
                {
                    m_info.m_siteID = m_redirectInfo.m_siteID;
                    m_info.m_url = m_redirectInfo.m_originalUrl;
                    m_info.m_redirectUrl = m_redirectInfo.m_redirectUrl;
                    m_redirectInfo = null;
                }
            }
        }

        /// <summary>
        /// With stored login info, a failed login sets LOGIN_FAILED. Without it, only sites with
        /// MandatoryLogin fail, with AUTH_NEEDED, and otherwise m_error is left unchanged.
        /// </summary>
        private void CheckLogin(AbstractSite site, string url)
        {
            if (site.LoginInfoExists())
            {
                if (!site.Login(url))
                {
                    m_error = ParserError.LOGIN_FAILED;
                    return;
                }
            }
            else if (site.MandatoryLogin)
            {
                m_error = ParserError.AUTH_NEEDED;
            }
        }

        private uint m_error;
        private bool m_isCompleted;
        private AbstractInfo m_info;
        private string m_url;
        AbstractSite m_site;
        RedirectInfo m_redirectInfo;
        private BackgroundWorker m_worker;

        internal class RedirectInfo
        {
            public SiteID m_siteID;
            public string m_originalUrl;
            public string m_redirectUrl;
        }
    }
}
