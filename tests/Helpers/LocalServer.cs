/*
 * Serves in-memory byte arrays over HTTP on the loopback address at a port chosen at startup. A
 * background thread accepts requests and hands each one to the thread pool. Answer looks up the
 * path in the shared file table, honours the start of a Range header, and can cut a body short.
 * Add registers content and returns its URL, and Dispose closes the listener, which ends the
 * accept loop.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Tests.Helpers
{
    /// <summary>
    /// The video site's stand-in for the tests: serves byte arrays on 127.0.0.1, with Range requests,
    /// and can stop a body mid-way to play an interrupted download.
    /// </summary>
    public sealed class LocalServer : IDisposable
    {
        static LocalServer()
        {
            // The UI read the library's resources on its own thread first; under Mono, first reads from several
            // worker threads at once can fail to load System.Resources.Extensions.
            VideoDownloader.Model.MediaPathCreator.CreateRandomPathInTempFolder();
        }

        private readonly HttpListener _listener = new HttpListener();
        private readonly Dictionary<string, byte[]> _files = new Dictionary<string, byte[]>();
        private readonly Thread _thread;

        public LocalServer()
        {
            // Port 0 lets the system pick a free port. The probe is stopped so that HttpListener
            // can bind the same port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            _listener.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", Port));
            _listener.Start();
            _thread = new Thread(Serve) { IsBackground = true };
            _thread.Start();
        }

        public int Port { get; private set; }

        /// <summary>When above zero, a response without Range stops after that many bytes</summary>
        public long CutAfter { get; set; }

        public int Requests { get; private set; }

        public long BytesSent { get; private set; }

        public string Add(string name, byte[] content)
        {
            // The table is shared with the pool threads that answer requests, so every access
            // takes the same lock. Adding a name again replaces its content.
            lock (_files) _files["/" + name] = content;
            return Url(name);
        }

        public string Url(string name)
        {
            return string.Format("http://127.0.0.1:{0}/{1}", Port, name);
        }

        private void Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try { context = _listener.GetContext(); }
                catch (Exception) { return; }
                ThreadPool.QueueUserWorkItem(_ => Answer(context));
            }
        }

        private void Answer(HttpListenerContext context)
        {
            try
            {
                Requests++;
                byte[] content;
                lock (_files) _files.TryGetValue(context.Request.Url.AbsolutePath, out content);
                if (content == null)
                {
                    context.Response.StatusCode = 404;
                    context.Response.Close();
                    return;
                }
                long start = 0;
                var range = context.Request.Headers["Range"];
                if (range != null && range.StartsWith("bytes="))
                {
                    // Only the start of the range is read, and the body always runs to the end of
                    // the content. For example, "bytes=100-" on 5000 bytes gives start 100, "bytes
                    // 100-4999/5000" and a length of 4900.
                    start = long.Parse(range.Substring(6).Split('-')[0]);
                    context.Response.StatusCode = 206;
                    context.Response.AddHeader("Content-Range", string.Format("bytes {0}-{1}/{2}", start, content.Length - 1, content.Length));
                }
                context.Response.AddHeader("Accept-Ranges", "bytes");
                var length = content.Length - start;
                context.Response.ContentLength64 = length;
                // A HEAD request gets the status and headers, including the length, but no body.
                if (context.Request.HttpMethod == "HEAD")
                {
                    context.Response.Close();
                    return;
                }
                // The cut applies only to requests without Range. For example, with CutAfter 3000
                // and 5000 bytes, 3000 bytes are sent. A resumed request with Range then gets the
                // rest in full.
                var toSend = range == null && CutAfter > 0 ? Math.Min(CutAfter, length) : length;
                var output = context.Response.OutputStream;
                // Writes in 8192-byte chunks. For example, 20000 bytes go out as 8192, 8192 and
                // 3616.
                for (long sent = 0; sent < toSend; sent += 8192)
                {
                    var count = (int)Math.Min(8192, toSend - sent);
                    output.Write(content, (int)(start + sent), count);
                    BytesSent += count;
                }
                // Aborting rather than closing drops the connection, so the client sees a body
                // shorter than the announced length.
                if (toSend < length)
                    context.Response.Abort();
                else
                    context.Response.Close();
            }
            catch (Exception)
            {
                // Any failure while answering drops the connection. The inner catch keeps an abort
                // that fails from escaping onto a pool thread.
                try { context.Response.Abort(); } catch (Exception) { }
            }
        }

        public void Dispose()
        {
            _listener.Close();
        }

        public static byte[] RandomBytes(int count)
        {
            var bytes = new byte[count];
            // Seeding with the count makes the same count always give the same bytes.
            new Random(count).NextBytes(bytes);
            return bytes;
        }

        public static string TempFolder()
        {
            var path = Path.Combine(Path.GetTempPath(), "vdtests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(path);
            return path;
        }
    }
}
