// Stand-in for MyDownloader.Core, the third-party segmented downloader the product used. It really downloads over
// HTTP, in one segment: progress and speed, pause and resume (a Range request continues from the bytes on disk
// where the server allows it), stop, a speed limit in bytes per second, and error codes for the downloader error
// handler (17 folder, 18 write, 19 not found, 21 other HTTP error, 129 connection failed, 131 proxy, 134 no network).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using AlvaLin;

namespace MyDownloader.Core
{
    public class ResourceLocation
    {
        public string URL { get; set; }

        public CookieContainer Cookies { get; set; }

        public static ResourceLocation FromQualityInfo(SingleVideoInfo videoInfo, QualityInfo qualityInfo)
        {
            var location = new ResourceLocation { URL = qualityInfo.m_url, Cookies = new CookieContainer() };
            foreach (var cookie in qualityInfo.m_cookie)
                location.Cookies.Add(new Cookie(cookie.Name, cookie.Value, cookie.Path, cookie.Domain));
            return location;
        }
    }

    public enum DownloaderState
    {
        Prepared,
        Working,
        Paused,
        Ended,
        EndedWithError
    }

    public interface IDownloader
    {
        ResourceLocation ResourceLocation { get; }
        string LocalFile { get; }
        DownloaderState State { get; }
        long FileSize { get; }
        long Transfered { get; }
        double Rate { get; }
        uint LastError { get; }
        int SpeedLimit { get; set; }
        void Start();
        void Pause();
        event EventHandler StateChanged;
        event EventHandler DataReceived;
    }

    public interface IDownloadManager
    {
        IDownloader Add(ResourceLocation location, string localFile, bool autoStart, int segmentsCount);
    }

    public class DownloadManager : IDownloadManager
    {
        private static readonly DownloadManager _instance = new DownloadManager();
        private readonly List<IDownloader> _downloads = new List<IDownloader>();

        public static DownloadManager Instance
        {
            get { return _instance; }
        }

        public IList<IDownloader> Downloads
        {
            get { lock (_downloads) return _downloads.ToList(); }
        }

        /// <summary>Makes the downloader of a file; a file already being downloaded is refused</summary>
        public IDownloader Add(ResourceLocation location, string localFile, bool autoStart, int segmentsCount)
        {
            // The segmentsCount argument is not used: each download here runs as one transfer on
            // one thread, whereas the library splits a download into that many segments fetched in
            // parallel.
            var downloader = new Downloader(location, localFile);
            lock (_downloads)
            {
                if (_downloads.Any(d => string.Equals(d.LocalFile, localFile, StringComparison.OrdinalIgnoreCase) && d.State != DownloaderState.Ended))
                    throw new InvalidOperationException("The file is already being downloaded: " + localFile);
                _downloads.RemoveAll(d => string.Equals(d.LocalFile, localFile, StringComparison.OrdinalIgnoreCase));
                _downloads.Add(downloader);
            }
            if (autoStart)
                downloader.Start();
            return downloader;
        }

        public void Add(IDownloader downloader, bool autoStart)
        {
            lock (_downloads)
            {
                if (!_downloads.Contains(downloader))
                    _downloads.Add(downloader);
            }
            if (autoStart)
                downloader.Start();
        }

        public void RemoveDownload(IDownloader downloader)
        {
            lock (_downloads) _downloads.Remove(downloader);
        }
    }

    public class Downloader : IDownloader
    {
        private const int BufferSize = 16384;
        private readonly object _sync = new object();
        private Thread _thread;
        private volatile bool _pauseRequested;
        private DownloaderState _state = DownloaderState.Prepared;
        private DateTime _rateStart;
        private long _rateBytes;

        public Downloader(ResourceLocation location, string localFile)
        {
            ResourceLocation = location;
            LocalFile = localFile;
        }

        public ResourceLocation ResourceLocation { get; private set; }
        public string LocalFile { get; private set; }
        public long FileSize { get; private set; }
        public long Transfered { get; private set; }
        public double Rate { get; private set; }
        public uint LastError { get; private set; }
        public int SpeedLimit { get; set; }

        public DownloaderState State
        {
            get { return _state; }
            private set
            {
                _state = value;
                var handler = StateChanged;
                if (handler != null)
                    handler(this, EventArgs.Empty);
            }
        }

        public event EventHandler StateChanged;
        public event EventHandler DataReceived;

        /// <summary>Starts, or continues from the bytes already in the local file</summary>
        public void Start()
        {
            lock (_sync)
            {
                if (_state == DownloaderState.Working || _state == DownloaderState.Ended)
                    return;
                _pauseRequested = false;
                _thread = new Thread(Run) { IsBackground = true };
                State = DownloaderState.Working;
                _thread.Start();
            }
        }

        public void Pause()
        {
            Thread thread;
            lock (_sync)
            {
                if (_state != DownloaderState.Working)
                    return;
                _pauseRequested = true;
                thread = _thread;
            }
            if (thread != null && thread != Thread.CurrentThread)
                thread.Join();
        }

        private void Run()
        {
            try
            {
                var folder = Path.GetDirectoryName(Path.GetFullPath(LocalFile));
                try { Directory.CreateDirectory(folder); }
                catch (Exception) { Fail(17); return; }
                long existing = File.Exists(LocalFile) ? new FileInfo(LocalFile).Length : 0;
                var request = (HttpWebRequest)WebRequest.Create(ResourceLocation.URL);
                request.CookieContainer = ResourceLocation.Cookies;
                request.Timeout = 30000;
                request.ReadWriteTimeout = 30000;
                if (existing > 0)
                    request.AddRange(existing);
                using (var response = (HttpWebResponse)request.GetResponse())
                {
                    var resumed = response.StatusCode == HttpStatusCode.PartialContent;
                    if (!resumed)
                        existing = 0;
                    FileSize = response.ContentLength < 0 ? -1 : existing + response.ContentLength;
                    Transfered = existing;
                    using (var input = response.GetResponseStream())
                    using (var output = new FileStream(LocalFile, resumed ? FileMode.Append : FileMode.Create, FileAccess.Write))
                    {
                        Copy(input, output);
                    }
                }
                if (_pauseRequested)
                    State = DownloaderState.Paused;
                else if (FileSize > 0 && Transfered < FileSize)
                    Fail(129);
                else
                    State = DownloaderState.Ended;
            }
            catch (WebException e)
            {
                Fail(ToErrorCode(e));
            }
            catch (IOException)
            {
                if (_pauseRequested)
                    State = DownloaderState.Paused;
                else
                    Fail(File.Exists(LocalFile) ? 129u : 18u);
            }
            catch (UnauthorizedAccessException)
            {
                Fail(18);
            }
        }

        private void Copy(Stream input, Stream output)
        {
            var buffer = new byte[BufferSize];
            _rateStart = DateTime.Now;
            _rateBytes = 0;
            while (!_pauseRequested)
            {
                var limit = SpeedLimit;
                var count = input.Read(buffer, 0, limit > 0 ? Math.Min(buffer.Length, Math.Max(1024, limit / 10)) : buffer.Length);
                if (count <= 0)
                    break;
                output.Write(buffer, 0, count);
                Transfered += count;
                _rateBytes += count;
                var elapsed = (DateTime.Now - _rateStart).TotalSeconds;
                if (limit > 0)
                {
                    var wait = (double)_rateBytes / limit - elapsed;
                    if (wait > 0)
                        Thread.Sleep(TimeSpan.FromSeconds(wait));
                    elapsed = (DateTime.Now - _rateStart).TotalSeconds;
                }
                Rate = elapsed > 0 ? _rateBytes / elapsed : 0;
                var handler = DataReceived;
                if (handler != null)
                    handler(this, EventArgs.Empty);
            }
            output.Flush();
        }

        private void Fail(uint error)
        {
            LastError = error;
            State = DownloaderState.EndedWithError;
        }

        private static uint ToErrorCode(WebException e)
        {
            var response = e.Response as HttpWebResponse;
            if (response != null)
            {
                var status = response.StatusCode;
                response.Close();
                if (status == HttpStatusCode.NotFound || status == HttpStatusCode.Gone)
                    return 19;
                if (status == HttpStatusCode.ProxyAuthenticationRequired)
                    return 131;
                return 21;
            }
            switch (e.Status)
            {
                case WebExceptionStatus.NameResolutionFailure:
                    return 134;
                case WebExceptionStatus.ProxyNameResolutionFailure:
                    return 131;
                default:
                    return 129;
            }
        }
    }
}
