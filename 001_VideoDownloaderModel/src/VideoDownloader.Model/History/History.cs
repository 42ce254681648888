/*
 * Keeps the list of downloaded videos as one process-wide instance that is loaded from and saved
 * to an XML file in the user's documents folder. Append, Remove and Clear change the list under a
 * lock, rewrite the whole bound file and then raise AppendEvent, RemoveEvent or ClearEvent so
 * views can follow. Loading reads each HistoryItem element, skips any that fail, and replaces the
 * current content. Search scores items by how the query words match their titles and the site name
 * in their URL. SearchAsync runs the same scoring on a BackgroundWorker that a SearchWorker can
 * cancel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Text.RegularExpressions;
using System.Xml;
using System.Linq;
using NLog;
using Environment = System.Environment;

namespace VideoDownloader.Model.History
{
    /// <summary>
    /// Contains all downloaded (and dowloadig) videos
    /// </summary>
    public class History : IEnumerable
    {
        #region Data

        /// <summary>
        /// Items in display order; Append inserts each new item ahead of the first one that is not
        /// newer. Search copies this list under a lock on the list itself, the same lock the
        /// mutating methods take.
        /// </summary>
        private List<HistoryItem> _downloads;
        /// <summary>
        /// File the list is rewritten to after every change; null means unbound, and then nothing
        /// is saved.
        /// </summary>
        private string _bindingPath;

        private const string _historyFileName = "DefaultHistory.xml";
        private const string _videoDownloaderFolder = @"Dravoto\DravotoVideoDownloader";
        private const string _historyDirectoryName = "History";
        private const string _thumbnailDirectoryName = "Thumbnails";
        /// <summary>
        /// Matches the regex metacharacters that are escaped in each query word, so a word such as
        /// c++ is searched for literally as c\+\+.
        /// </summary>
        private const string _escapeCharsReplacePattern = @"(\.|\$|\^|\{|\[|\(|\||\)|\*|\+|\?|\\)";
        /// <summary>
        /// Splits a URL into scheme, authority, path, query and fragment; group 2 is the host part
        /// used for site matching.
        /// </summary>
        private const string _urlPattern = @"^([^:/?#]+://)?([^/?#]*)?([^?#]*)(\?([^#]*))?(#(.*))?";
        /// <summary>
        /// Takes the last two dot-separated labels of a host; group 3 is the label before the
        /// top-level one, so a host a.b.c yields b.
        /// </summary>
        private const string _serviceNamePattern = @"([^/?#]*\.)?(([^\./?#]+)\.[^\./?#]+)$";
        
        private static NLog.Logger Logger = LogManager.GetCurrentClassLogger();
        
        #region Singleton

        /// <summary>
        /// Holds the instance in a static readonly field, so it is created and bound to the default
        /// file only when Instance is first read; the runtime runs this type initializer once.
        /// </summary>
        private class SingletonNested
        {
            private static History InitializeHistory()
            {
                var historyInstance = new History();
                historyInstance.BindToDefaultLocation(true);
                return historyInstance;
            } 

            static internal readonly History Instance = InitializeHistory();
        }

        #endregion

        internal static string GetHistoryThumbnailDirectoryPath()
        {
            return Path.Combine(GetHistoryDirectoryPath(), _thumbnailDirectoryName);
        }

        internal static string GetHistoryDirectoryPath()
        {
            // Resolves to the History folder under the program's folder inside the user's Personal
            // (documents) folder; the thumbnails folder and the default file sit inside it.
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), _videoDownloaderFolder, _historyDirectoryName);
        }

        /// <summary>
        /// Replaces the list with the items under the given root. Clear runs first, so a null root
        /// leaves the history empty, and Clear also deletes the thumbnail files of items already in
        /// memory.
        /// </summary>
        private void LoadFromXml(XmlElement element)
        {
            Clear();

            if (element == null)
            {
                return;
            }

            // An element that HistoryItem rejects, for example one without url or title, is logged
            // and skipped, so one bad entry does not lose the rest. Each accepted item raises
            // AppendEvent as if it had been appended.
            foreach (XmlElement itemElement in element.ChildNodes)
            {
                HistoryItem item;
                try
                {
                    item = new HistoryItem(itemElement);
                }
                catch (Exception ex)
                {
                    Logger.WarnException("Cannot load history item", ex);
                    continue;
                }
                _downloads.Add(item);
                OnAppend(item);
            }
        }

        /// <summary>
        /// Writes one HistoryItem child per item in list order; each item saves its thumbnail file
        /// first if it has not been saved yet.
        /// </summary>
        private void SaveToXml(XmlElement element)
        {
            foreach (var item in _downloads)
            {
                if (element.OwnerDocument != null)
                {
                    var itemElement = element.OwnerDocument.CreateElement("HistoryItem");
                    element.AppendChild(itemElement);
                    item.SaveToXml(itemElement);
                }
            }
        }

        private void LoadFromFile(string filePath)
        {
            if(!File.Exists(filePath))
            {
                return;
            }

            using(var inputStream = new FileStream(filePath, FileMode.Open))
            {
                LoadFromXml(inputStream);
            }
        }

        private void LoadFromXml(Stream stream)
        {
            var document = new XmlDocument();
            // Without a resolver the parser does not fetch external DTDs or entities that the file
            // refers to.
            document.XmlResolver = null;
            try
            {
                document.Load(stream);
                LoadFromXml(document.DocumentElement);
            }
            catch(Exception ex)
            {Logger.WarnException("Cannot load histiry", ex); 
                // A file that is not well-formed XML leaves the history empty instead of partly
                // loaded.
                Clear();
            }
        }

        /// <summary>
        /// Unlike the stream overload, parse errors here are not caught and reach the caller.
        /// </summary>
        private void LoadFromXml(string xml)
        {
            var document = new XmlDocument();
            document.XmlResolver = null;
            document.LoadXml(xml);
            LoadFromXml(document.DocumentElement);
        }

        private void SaveToFile(string filePath)
        {
            // Creates the history folder on the first save. FileMode.Create truncates the file, so
            // after each save it holds exactly the current list.
            var directoryPath = Path.GetDirectoryName(filePath);
            if (!Directory.Exists(directoryPath))
            {
                Directory.CreateDirectory(directoryPath);
            }
            
            using(var outputStream = new FileStream(filePath, FileMode.Create))
            {
                SaveToXml(outputStream);
            }
        }

        private void SaveToXml(Stream stream)
        {
            var document = new XmlDocument();

            var element = document.CreateElement("History");
            document.AppendChild(element);
            SaveToXml(element);

            document.Save(stream);
        }

        private string SaveToXml()
        {
            var document = new XmlDocument();

            var element = document.CreateElement("History");
            document.AppendChild(element);
            SaveToXml(element);

            return document.OuterXml;
        }
        #region Find

        private delegate bool SearchAbortProc(object arg);

        /// <summary>
        /// Returns the runs of non-space characters, e.g. "  cat  video " gives cat and video, or
        /// null when the input has none.
        /// </summary>
        private IList<string> SplitByWords(string input)
        {
            var matches = Regex.Matches(input, @"(\S+)\s*");
            if (matches.Count > 0)
            {
                var words = new List<string>();
                foreach (Match match in matches)
                {
                    words.Add(match.Groups[1].Value);
                }
                return words;
            }
            return null;
        }

        private IList<string> MakePatterns(IList<string> words)
        {
            if (words == null)
            {
                return null;
            }
            IList<string> patterns = new List<string>();
            foreach (string word in words)
            {
                string wordForPattern = Regex.Replace(word, _escapeCharsReplacePattern, (match => @"\" + match.Groups[0].Value));
                // Each word gets one pattern with three named kinds of hit: fw when the word
                // stands alone, bw when it starts a longer word, iw when it sits inside or ends
                // one. Regex.Match stops at the leftmost hit, so a title counts at most one hit
                // per word, of the kind found there.
                patterns.Add(string.Format(@"(?<fw>^{0}(\s+|$))|(?<fw>\s+{0}(\s+|$))|(?<bw>^{0}\S+)|(?<bw>\s+{0}\S+)|(?<iw>\S+{0}\S*)", wordForPattern));
            }
            return patterns;
        }

        /// <summary>
        /// Runs on the worker thread. An empty pattern gives a null result. The abort check passed
        /// to Search reads the worker's CancellationPending, so CancelAsync stops the scan between
        /// items and between patterns.
        /// </summary>
        private void SearchWorkerDoWork(object sender, DoWorkEventArgs args)
        {
            var pattern = args.Argument as string;
            if(string.IsNullOrEmpty(pattern))
            {
                args.Result = null;
                return;
            }
            try
            {
                args.Result = Search(pattern, (arg) => { 
                    return ((BackgroundWorker)arg).CancellationPending;
                 }, sender);
                // Marks the run as cancelled so the completion handler ignores the null that
                // Search returns after aborting.
                args.Cancel = ((BackgroundWorker)sender).CancellationPending;
            }
            catch(Exception ex)
            {
                // The exception is logged here, so completion sees no error and a null result.
                Logger.WarnException("Search failed", ex); 
            }
        }

        /// <summary>
        /// Scores each item and returns those with a positive score, best first. Example: the query
        /// "cat video" against the title "Cat videos": cat matches as a full word (4) and video as
        /// the start of videos (3); if neither word equals the URL's site label the score is 7.
        /// Returns null for a query with no words or when abortProc reports cancellation.
        /// </summary>
        private IList<HistoryItem> Search(string pattern, SearchAbortProc abortProc, object abortProcArgument)
        {
            IList<HistoryItem> items = null;
            var hits = new Dictionary<HistoryItem, int>();
            var words = SplitByWords(pattern);
            var patterns = MakePatterns(words);
            if (patterns == null)
            {
                return items;
            }
            List<HistoryItem> downloads;
            // Works on a copy taken under the lock, so Append or Remove on another thread cannot
            // change the list during the scan.
            lock (_downloads) downloads = _downloads.ToList();
            foreach (var item in downloads)
            {
                if (abortProc != null && abortProc(abortProcArgument))
                {
                    return null;
                }
                int fullwordInTitleCount = 0;
                int backwordInTitleCount = 0;
                int inwordInTitleCount = 0;
                int urlMatches = 0;

                foreach (var searchPattern in patterns)
                {
                    if (abortProc != null && abortProc(abortProcArgument))
                    {
                        return null;
                    }
                    // Title matching ignores case; the site-name comparison below is exact and
                    // case-sensitive.
                    var match = Regex.Match(item.Title, searchPattern, RegexOptions.IgnoreCase);
                    if (match.Success)
                    {
                        if(match.Groups["fw"].Success)
                        {
                            ++fullwordInTitleCount;
                        }
                        else if (match.Groups["bw"].Success)
                        {
                            ++backwordInTitleCount;
                        }
                        else
                        {
                            ++inwordInTitleCount;
                        }
                    }
                }

                var matchUrl = Regex.Match(item.Url, _urlPattern);
                if(matchUrl.Groups[2].Success)
                {
                    // Reduces the host to its site label; each query word equal to that label adds
                    // one point, so a repeated word counts again.
                    matchUrl = Regex.Match(matchUrl.Groups[2].Value, _serviceNamePattern);
                    if (matchUrl.Groups[3].Success)
                    {
                        foreach (var word in words)
                        {
                            if (word == matchUrl.Groups[3].Value)
                            {
                                ++urlMatches;
                            }
                        }
                    }
                }

                // Full-word hits weigh 4, word-start hits 3, inner hits 2 and site-name hits 1.
                var similarity = fullwordInTitleCount * 4 + backwordInTitleCount * 3 + inwordInTitleCount * 2 + urlMatches;
                if (similarity > 0)
                {
                    hits.Add(item, similarity);
                }
            }
            items = new List<HistoryItem>(hits.OrderByDescending(pair => pair.Value).Select(pair => pair.Key));
            return items;
        }

        #endregion

        #endregion

        #region Properties

        /// <summary>
        /// Binds to DefaultHistory.xml in the history folder, loading it when it exists.
        /// </summary>
        internal void BindToDefaultLocation(bool loadFirst = true)
        {
            var filePath = Path.Combine(GetHistoryDirectoryPath(), _historyFileName);
            BindToFile(filePath, loadFirst);
        }

        internal void BindToFile(string filePath, bool loadFirst = true)
        {
            // A null or empty path only unbinds; the list in memory is kept.
            if (string.IsNullOrEmpty(filePath))
            {
                Unbind();
                return;
            }

            // An existing file is read when loadFirst is set; otherwise the current list is
            // written, creating or overwriting the file.
            if(File.Exists(filePath) & loadFirst)
            {
                LoadFromFile(filePath);
            }
            else
            {
                SaveToFile(filePath);
            }
            // Stored only after loading, so on a first bind the Clear run during loading has no
            // file to save to.
            _bindingPath = filePath;
        }

        internal void Unbind()
        {
            _bindingPath = null;
        }

        internal History()
        {
            _downloads = new List<HistoryItem>();
            _bindingPath = null;
        }

        public static History Instance
        {
            get
            {
                return SingletonNested.Instance;
            }
        }

        public string BindingPath
        {
            get
            {
                return _bindingPath;
            }
        }

        public bool Binded
        {
            get
            {
                return (_bindingPath != null);
            }
        }

        public int Count
        {
            get
            {
                return _downloads.Count;
            }
        }

        public HistoryItem this[int index]
        {
            get
            {
                return _downloads[index];
            }
        }

        #endregion

        #region Behaviour

        public IEnumerator GetEnumerator()
        {
            return _downloads.GetEnumerator();
        }

        public void Append(string url, string title, string outputPath, DateTime time, Bitmap thumbnail, AlvaLin.SiteID siteId, TimeSpan duration, double size, bool isAdult, string anotherUrl = "")
        {
            HistoryItem previewItem;
            // An empty anotherUrl, or one equal to url, is not stored; the item's AnotherUrl is
            // then empty.
            if (string.IsNullOrEmpty(anotherUrl) || anotherUrl == url)
            {
                previewItem = new HistoryItem(url, title, outputPath, time, thumbnail, siteId, duration, size, isAdult);
            }
            else
            {
                previewItem = new HistoryItem(url, title, outputPath, time, thumbnail, siteId, duration, size, isAdult, anotherUrl);
            }

            var index = _downloads.Count;

            // Inserts before the first item that is not newer, which keeps a newest-first list in
            // order. Example: times 10, 8, 5 and a new 7 give index 2 and the order 10, 8, 7, 5;
            // if every item is newer, the new one goes last. On a tie the new item goes before the
            // existing one.
            var equationElement = _downloads.Where(down => down.Time <= previewItem.Time).FirstOrDefault();
            if (equationElement != null)
            {
                index = _downloads.IndexOf(equationElement);
            }

            lock (_downloads) _downloads.Insert(index, previewItem);
            if (_bindingPath != null)
            {
                SaveToFile(_bindingPath);
            }

            OnAppend(previewItem);
        }

        public void Remove(HistoryItem historyItem)
        {
            // Deletes the item's thumbnail file before dropping the item from the list.
            historyItem.Remove();
            lock (_downloads) _downloads.Remove(historyItem);

            if (_bindingPath != null)
            {
                SaveToFile(_bindingPath);
            }

            OnRemove(historyItem);
        }

        public void Clear()
        {
            // Each item's thumbnail file is deleted; the emptied list is then saved when bound.
            foreach (var item in _downloads)
            {
                item.Remove();
            }
            lock (_downloads) _downloads.Clear();

            if(Binded)
            {
                SaveToFile(_bindingPath);
            }

            OnClear();
        }

        public int IndexOf(HistoryItem historyItem)
        {
            return _downloads.IndexOf(historyItem);
        }

        public IList<HistoryItem> Search(string pattern)
        {
            return Search(pattern, null, null);
        }

        /// <summary>
        /// Starts the search on a new BackgroundWorker and returns at once. The handler runs when
        /// the worker completes, with the hits in the SearchWorker's Result. The SearchWorker is
        /// built before RunWorkerAsync, so its completion handler and cancellation support are set
        /// before the work starts.
        /// </summary>
        public SearchWorker SearchAsync(string pattern, SearchWorker.CompletedEventHandler completedHandler = null)
        {
            var worker = new BackgroundWorker();

            worker.DoWork += SearchWorkerDoWork;

            var searchWorker = new SearchWorker(worker, completedHandler);
            worker.RunWorkerAsync(pattern);
            return searchWorker;
        }

        #endregion

        #region Notifications

        public delegate void AppendEventHandler(Object sender, HistoryItem historyItem);

        public event AppendEventHandler AppendEvent;

        /// <summary>
        /// Raised on the thread that appended or loaded the item.
        /// </summary>
        private void OnAppend(HistoryItem historyItem)
        {
            if (AppendEvent != null)
            {
                AppendEvent(this, historyItem);
            }
        }

        public event EventHandler ClearEvent;

        private void OnClear()
        {
            if (ClearEvent != null)
            {
                ClearEvent(this, new EventArgs());
            }
        }

        public delegate void RemoveEventHandler(Object sender, HistoryItem historyItem);

        public event RemoveEventHandler RemoveEvent;

        private void OnRemove(HistoryItem historyItem)
        {
            if (RemoveEvent != null)
            {
                RemoveEvent(this, historyItem);
            }
        }

        #endregion
    }
}
