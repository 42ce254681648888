/*
 * Keeps a list of past downloads in memory and, while bound to an XML file, rewrites that whole
 * file after every Append, Remove and Clear. Each Download entry reads and writes its attributes
 * on one XML element, loads its thumbnail bitmap on demand, and writes a new thumbnail to a
 * randomly named file under the thumbnail directory when the history is saved. Search scores every
 * title word by word with generated regexes, plus a bonus when a word equals the site label of the
 * entry's URL. SearchAsync runs the same scoring on a BackgroundWorker wrapped in a cancellable
 * SearchWorker. A shared instance is created on first access to Instance, bound to the default
 * file location, and events report appends, removals and clears.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;
using System.IO;
using System.ComponentModel;
using AlvaLin;


namespace VideoDownloader.Model
{
	using Download = History.Download;

	public class History: IEnumerable
	{
		public class Download : IComparable
		{
			/// <summary>
			/// Static, so every Download draws its thumbnail file names from this one generator.
			/// </summary>
			private static Random _randomizer = new Random();
			
			private string _url;
			private string _title;
			private string _thumbPath;
			private string _outputPath;
			private double _size;
			private TimeSpan _duration;
			private DateTime _time;
			private Bitmap _thumbnail;
			private SiteID _siteId;
			private bool _isAdult;

			// ------------------------------------------------------------------------------------
			// internal construct
			// ------------------------------------------------------------------------------------
			internal Download(XmlElement element)
			{
				// These defaults remain for any optional attribute the element lacks; _isAdult
				// stays false by field default and _thumbnail stays null until the Thumbnail
				// getter loads it.
				_url = "";
				_title = "";
				_thumbPath = "";
				_outputPath = "";
				_time = default(DateTime);
				_duration = TimeSpan.Zero;
				_size = 0;
				_siteId = SiteID.None;
				LoadFromXml(element);
			}
			
			// ------------------------------------------------------------------------------------
			// Serialization methods
			// ------------------------------------------------------------------------------------
			internal void LoadFromXml(XmlElement element)
			{
				// url and title are required: an empty or missing one throws IOException, which
				// History.LoadFromXml catches, logs, and then skips that element. A malformed
				// time, site_id, duration, size or is_adult value also throws from its Parse call
				// and drops the entry the same way.
				_url = element.GetAttribute("url");
				if (String.IsNullOrEmpty(_url))
				{
					throw new IOException("Necessary attribute \"url\" wasn't found");
				}
				_title = element.GetAttribute("title");
				if (String.IsNullOrEmpty(_title))
				{
					throw new IOException("Necessary attribute \"title\" wasn't found");
				}
				string attr = element.GetAttribute("output_path");
				if (!String.IsNullOrEmpty(attr))
				{
					_outputPath = attr;
				}
				attr = element.GetAttribute("thumb_path");
				// thumb_path is kept only if the file exists at load time; an invalid path is
				// swallowed, leaving _thumbPath empty so Thumbnail returns null.
				if (!String.IsNullOrEmpty(attr))
				{
					try
					{
						if (File.Exists(attr))
						{
							_thumbPath = attr;
						}
					}
					catch { }
				}
				attr = element.GetAttribute("time");
				if (!String.IsNullOrEmpty(attr))
				{
					// The invariant culture matches the "G" format written by SaveToXml, so the
					// round trip does not depend on the current culture.
					_time = DateTime.Parse(attr, DateTimeFormatInfo.InvariantInfo);
				}
				attr = element.GetAttribute("site_id");
				if (!String.IsNullOrEmpty(attr))
				{
					// Case-insensitive; SaveToXml writes the enum member name through ToString.
					_siteId = (SiteID)Enum.Parse(typeof(SiteID), attr, true);
				}
				attr = element.GetAttribute("duration");
				if (!String.IsNullOrEmpty(attr))
				{
					_duration = TimeSpan.Parse(attr, DateTimeFormatInfo.InvariantInfo);
				}
				attr = element.GetAttribute("size");
				if (!String.IsNullOrEmpty(attr))
				{
					_size = Double.Parse(attr, NumberFormatInfo.InvariantInfo);
				}
				attr = element.GetAttribute("is_adult");
				if (!String.IsNullOrEmpty(attr))
				{
					// Any nonzero integer means true; SaveToXml writes only 1 or 0.
					_isAdult = Int32.Parse(attr) != 0;
				}
			}

			internal void SaveToXml(XmlElement element)
			{
				// A bitmap held only in memory is written to disk first so that the thumb_path
				// attribute written below points at a real file.
				if (_thumbnail != null)
				{
					SaveThumbnail();
				}
				element.SetAttribute("url", _url);
				element.SetAttribute("title", _title);
				element.SetAttribute("output_path", _outputPath);
				element.SetAttribute("thumb_path", _thumbPath);
				element.SetAttribute("time", _time.ToString("G", DateTimeFormatInfo.InvariantInfo));
				element.SetAttribute("site_id", _siteId.ToString());
				element.SetAttribute("duration", _duration.ToString("G", DateTimeFormatInfo.InvariantInfo));
				element.SetAttribute("size", _size.ToString(NumberFormatInfo.InvariantInfo));
				element.SetAttribute("is_adult", (_isAdult ? 1 : 0).ToString());
			}
			
			/// <summary>
			/// Reached only when nothing is cached. Any failure to open the file yields null; a
			/// successful load is cached in _thumbnail, while a failed one is tried again on the
			/// next access.
			/// </summary>
			private Bitmap ReloadThumbnail()
			{
				if (String.IsNullOrEmpty(_thumbPath))
				{
					return null;
				}
				Bitmap thumb = null;
				try
				{
					thumb = new Bitmap(_thumbPath);
				}
				catch
				{
				}
				_thumbnail = thumb;
				return _thumbnail;
			}

			/// <summary>
			/// Writes at most once per entry: if _thumbPath is already set, the file is assumed to
			/// exist and nothing is saved. The thumbnail directory is created on demand.
			/// </summary>
			private void SaveThumbnail()
			{
				if (_thumbnail == null)
				{
					return;
				}
				if (String.IsNullOrEmpty(_thumbPath))
				{
					_thumbPath = GenerateThumbnailPath();
					string directoryPath = Path.GetDirectoryName(_thumbPath);
					if (!Directory.Exists(directoryPath))
					{
						Directory.CreateDirectory(directoryPath);
					}
					_thumbnail.Save(_thumbPath);
				}
			}

			/// <summary>
			/// The first ten attempts use random values in uppercase hex, e.g. 255 gives "FF";
			/// after that, names count upward from a random base, e.g. num 4096 at iteration 10
			/// gives "100A". The loop exits only when a name with no existing file is found. Names
			/// carry no extension.
			/// </summary>
			private string GenerateThumbnailPath()
			{
				string res = "";
				string path = "";
				string name = "";
				int iteration = 0;
				int num = _randomizer.Next(0, Int32.MaxValue);
				while (String.IsNullOrEmpty(res))
				{
					if (iteration < 10)
					{
						name = Convert.ToString(_randomizer.Next(0, Int32.MaxValue), 16).ToUpper();
					}
					else
					{
						name = Convert.ToString(num + iteration, 16).ToUpper();
					}
					path = Path.Combine(GetHistoryThumbnailDirectoryPath(), name);
					if (!File.Exists(path))
					{
						res = path;
						break;
					}
					++iteration;
				}
				return res;
			}

			// ------------------------------------------------------------------------------------
			// internal methods
			// ------------------------------------------------------------------------------------
			internal void Remove()
			{
				// Any exception, including one from File.Delete when no thumbnail path exists, is
				// swallowed, so removing an entry never fails here. The bitmap is disposed before
				// its file is deleted.
				try
				{
					if (_thumbnail != null)
					{
						_thumbnail.Dispose();
						_thumbnail = null;
					}
					File.Delete(_thumbPath);
					_thumbPath = null;
				}
				catch { }
			}
			
			// ------------------------------------------------------------------------------------
			// construct
			// ------------------------------------------------------------------------------------
			internal Download(string url, string title, string outputPath, DateTime time, Bitmap thumbnail,
				SiteID siteId, TimeSpan duaration, double size, bool isAdult)
			{
				// Called by History.Append. _thumbPath stays null until SaveThumbnail writes the
				// bitmap during the next save to a bound file.
				_url = url;
				_title = title;
				_outputPath = outputPath;
				_time = time;
				_thumbPath = null;
				_thumbnail = thumbnail;
				_siteId = siteId;
				_duration = duaration;
				_size = size;
				_isAdult = isAdult;
			}
			
			// ------------------------------------------------------------------------------------
			// properties
			// ------------------------------------------------------------------------------------
			public string Url
			{
				get { return _url; }
			}
			public string Title
			{
				get { return _title; }
			}
			public string OutputPath
			{
				get { return _outputPath; }
			}
			public string ThumbnailPath
			{
				get { return _thumbPath; }
			}
			public DateTime Time
			{
				get { return _time; }
			}
			public Bitmap Thumbnail
			{
				// Loads on demand from _thumbPath when nothing is cached; may return null.
				get
				{
					if (_thumbnail != null)
					{
						return _thumbnail;
					}
					return ReloadThumbnail();
				}
			}
			public SiteID SiteId
			{
				get { return _siteId; }
			}
			public double Size
			{
				get { return _size; }
			}
			public TimeSpan Duration
			{
				get { return _duration; }
			}
			public bool IsAdult
			{
				get { return _isAdult; }
			}

			// ------------------------------------------------------------------------------------
			// interfaces implement
			// ------------------------------------------------------------------------------------
			public int CompareTo(object obj)
			{
				// Orders by Time only; any argument that is not a Download, including null, throws
				// ArgumentException.
				Download other = obj as Download;
				if (other == null)
				{
					throw new ArgumentException();
				}
				return Time.CompareTo(other.Time);
			}
		}

		/// <summary>
		/// Wraps a BackgroundWorker started by History.SearchAsync. Result is null after an error
		/// or an empty pattern, and the completion handler is skipped when the search was
		/// cancelled.
		/// </summary>
		public class SearchWorker
		{
			public delegate void CompletedEventHandler(SearchWorker sender);

			private BackgroundWorker _worker;
			private CompletedEventHandler _completedHandler;
			private List<Download> _result;

			private void OnWorkerCompleted(object sender, RunWorkerCompletedEventArgs args)
			{
				// After cancellation, neither _result nor the handler is touched. Error is checked
				// before Result because RunWorkerCompletedEventArgs.Result throws when an error is
				// recorded.
				if (args.Cancelled == false)
				{
					_result = args.Error == null ? args.Result as List<Download> : null;
					if (_completedHandler != null)
					{
						_completedHandler(this);
					}
				}
			}

			internal SearchWorker(BackgroundWorker worker, CompletedEventHandler completedHandler)
			{
				_completedHandler = completedHandler;
				_worker = worker;
				// Required by Cancel, because BackgroundWorker.CancelAsync throws
				// InvalidOperationException unless cancellation support is enabled.
				_worker.WorkerSupportsCancellation = true;
				_worker.RunWorkerCompleted += OnWorkerCompleted;
			}

			/// <summary>
			/// Asks a still-running worker to stop.
			/// </summary>
			~SearchWorker()
			{
				Cancel();
			}

			public void Cancel()
			{
				if (!IsWorking)
				{
					return;
				}
				_worker.CancelAsync();
			}

			public List<Download> Result
			{
				get { return _result; }
			}

			public bool IsWorking
			{
				get { return _worker.IsBusy; }
			}
		}

		/// <summary>
		/// The static field is initialised when this nested type is first used, which happens
		/// through History.Instance. That first use builds the history and binds it to the default
		/// file, loading the file if it exists or creating it otherwise.
		/// </summary>
		private class SingletonNested
		{
			private static History InitializeHistory()
			{
				History history = new History();
				history.BindToDefaultLocation(true);
				return history;
			}

			internal static History Instance = InitializeHistory();
		}

		private static string _historyFileName = "DefaultHistory.xml";
		private static string _videoDownloaderFolder = "Dravoto\\DravotoVideoDownloader";
		private static string _historyDirectoryName = "History";
		private static string _thumbnailDirectoryName = "Thumbnails";
		/// <summary>
		/// Matches regex metacharacters; _escapeCharsReplaceProc prefixes each one with a backslash
		/// so that search words match literally.
		/// </summary>
		private static string _escapeCharsReplacePattern = @"(\.|\$|\^|\{|\[|\(|\||\)|\*|\+|\?|\\)";
		/// <summary>
		/// Splits a URL into scheme, authority, path, query and fragment; Search uses group 2, the
		/// authority.
		/// </summary>
		private static string _urlPattern = @"^([^:/?#]+://)?([^/?#]*)?([^?#]*)(\?([^#]*))?(#(.*))?";
		private static string _serviceNamePattern = @"([^/?#]*\.)?(([^\./?#]+)\.[^\./?#]+)$";
		private static NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();

		/// <summary>
		/// Used as the lock for Insert, Remove, Clear and the snapshot taken in Search; other reads
		/// do not lock.
		/// </summary>
		private List<Download> _downloads = new List<Download>();

		/// <summary>
		/// When non-null, every Append, Remove and Clear rewrites this file in full.
		/// </summary>
		private string _bindingPath;

		// singleton implement
		public static History Instance
		{
			get { return SingletonNested.Instance; }
		}
		
		// --- serialization ---

		private void LoadFromXml(XmlElement element)
		{
			// Clear runs first: it deletes the current entries' thumbnail files and, if already
			// bound, rewrites the bound file. Items are kept in file order without re-sorting, and
			// each loaded item raises AppendEvent.
			Clear();
			if (element == null)
			{
				return;
			}
			Download download;
			foreach (XmlElement child in element.ChildNodes)
			{
				try
				{
					download = new Download(child);
				}
				catch (Exception e)
				{
					Logger.WarnException("Cannot load history item", e);
					continue;
				}
				_downloads.Add(download);
				OnAppend(download);
			}
		}
		
		/// <summary>
		/// Writes one Download child per entry, in list order.
		/// </summary>
		private void SaveToXml(XmlElement element)
		{
			XmlElement child;
			foreach (Download download in _downloads)
			{
				if (element.OwnerDocument != null)
				{
					child = element.OwnerDocument.CreateElement("Download");
					element.AppendChild(child);
					download.SaveToXml(child);
				}
			}
		}

		/// <summary>
		/// A missing file leaves the history untouched.
		/// </summary>
		private void LoadFromFile(string filePath)
		{
			if (!File.Exists(filePath))
			{
				return;
			}
			using(FileStream stream = new FileStream(filePath, FileMode.Open))
			{
				LoadFromXml(stream);
			}
		}
		
		/// <summary>
		/// A null XmlResolver stops external resources from being fetched. Any failure in parsing
		/// or in the element loop is logged and the history is cleared, so a corrupt file yields an
		/// empty history instead of an exception.
		/// </summary>
		private void LoadFromXml(Stream stream)
		{
			XmlDocument document = new XmlDocument();
			document.XmlResolver = null;
			try
			{
				document.Load(stream);
				LoadFromXml(document.DocumentElement);
			}
			catch (Exception e)
			{
				Logger.WarnException("Cannot load histiry", e);
				Clear();
			}
		}
		
		/// <summary>
		/// Unlike the stream overload, this one lets parse errors propagate to the caller.
		/// </summary>
		private void LoadFromXml(string xml)
		{
			XmlDocument document = new XmlDocument();
			document.XmlResolver = null;
			document.LoadXml(xml);
			LoadFromXml(document.DocumentElement);
		}

		/// <summary>
		/// FileMode.Create truncates any existing file, so each save replaces the whole content.
		/// </summary>
		private void SaveToFile(string filePath)
		{
			string directoryPath = Path.GetDirectoryName(filePath);
			if (!Directory.Exists(directoryPath))
			{
				Directory.CreateDirectory(directoryPath);
			}
			using (FileStream stream = new FileStream(filePath, FileMode.Create))
			{
				SaveToXml(stream);
			}
		}

		private void SaveToXml(Stream stream)
		{
			XmlDocument document = new XmlDocument();
			XmlElement element = document.CreateElement("History");
			document.AppendChild(element);
			SaveToXml(element);
			document.Save(stream);
		}
		
		private string SaveToXml()
		{
			XmlDocument document = new XmlDocument();
			XmlElement element = document.CreateElement("History");
			document.AppendChild(element);
			SaveToXml(element);
			return document.OuterXml;
		}

		// ---
		
		internal static string GetHistoryThumbnailDirectoryPath()
		{
			return Path.Combine(GetHistoryDirectoryPath(), _thumbnailDirectoryName);
		}

		/// <summary>
		/// Builds the path under the user's Personal (Documents) folder.
		/// </summary>
		internal static string GetHistoryDirectoryPath()
		{
			return Path.Combine(
				Environment.GetFolderPath(Environment.SpecialFolder.Personal),
				_videoDownloaderFolder,
				_historyDirectoryName);
		}
		
		internal void BindToDefaultLocation(bool loadFirst = true)
		{
			string path = Path.Combine(GetHistoryDirectoryPath(), _historyFileName);
			BindToFile(path, loadFirst);
		}
		
		/// <summary>
		/// A null or empty path unbinds. An existing file is loaded when loadFirst is true;
		/// otherwise the current entries are written to the path, replacing any file already there.
		/// _bindingPath changes only afterwards, so the Clear inside the load still saves to the
		/// previous binding.
		/// </summary>
		internal void BindToFile(string filePath, bool loadFirst = true)
		{
			if (String.IsNullOrEmpty(filePath))
			{
				Unbind();
				return;
			}
			if ((File.Exists(filePath)) && (loadFirst != false))
			{
				LoadFromFile(filePath);
			}
			else
			{
				SaveToFile(filePath);
			}
			_bindingPath = filePath;
		}

		internal void Unbind()
		{
			_bindingPath = null;
		}

		// ---

		internal History()
		{
			_downloads = new List<Download>();
			_bindingPath = null;
		}

		public string BindingPath
		{
			get { return _bindingPath; }
		}
		
		public bool Binded
		{
			get { return _bindingPath != null; }
		}

		public int Count
		{
			get { return _downloads.Count; }
		}
		
		/// <summary>
		/// Throws ArgumentOutOfRangeException for an index outside 0..Count-1.
		/// </summary>
		public Download this[int index]
		{
			get { return _downloads[index]; }
		}

		// ------------------------------------------------------------------------------------
		// interface implement
		// ------------------------------------------------------------------------------------
		public IEnumerator GetEnumerator()
		{
			return _downloads.GetEnumerator();
		}
		
		// ------------------------------------------------------------------------------------
		// methods
		// ------------------------------------------------------------------------------------
		public void Append(string url, string title, string outputPath, DateTime time, Bitmap thumbnail,
			SiteID siteId, TimeSpan duration, double size, bool isAdult)
		{
			Download download = new Download(url, title, outputPath, time, thumbnail, siteId, duration, size,
				isAdult);
			// Inserts before the first entry whose Time is not later than the new one, so an entry
			// with an equal Time goes ahead of it, and the new entry goes at the end if none
			// qualifies. Example: [10:00, 09:00, 08:00] plus 09:30 matches 09:00 at index 1,
			// giving [10:00, 09:30, 09:00, 08:00].
			int index = _downloads.Count;
			Download first = _downloads
				.Where(down => down.Time <= download.Time)
				.FirstOrDefault();
			if (first != null)
			{
				index = _downloads.IndexOf(first);
			}
			lock (_downloads) _downloads.Insert(index, download);
			// Saving while bound also writes the new thumbnail file through Download.SaveToXml.
			if (_bindingPath != null)
			{
				SaveToFile(_bindingPath);
			}
			OnAppend(download);
		}
		
		public void Remove(Download download)
		{
			// The thumbnail file is deleted even if the entry is not in the list.
			download.Remove();
			lock (_downloads) _downloads.Remove(download);
			if (_bindingPath != null)
			{
				SaveToFile(_bindingPath);
			}
			OnRemove(download);
		}

		public void Clear()
		{
			// Every entry's thumbnail file is deleted before the list is emptied; ClearEvent fires
			// even when the list was already empty.
			foreach (Download download in _downloads)
			{
				download.Remove();
			}
			lock (_downloads) _downloads.Clear();
			if (Binded)
			{
				SaveToFile(_bindingPath);
			}
			OnClear();
		}

		public int IndexOf(Download download)
		{
			return _downloads.IndexOf(download);
		}

		/// <summary>
		/// Synchronous and not cancellable; returns null when the pattern contains no
		/// non-whitespace word.
		/// </summary>
		public IList<Download> Search(string pattern)
		{
			return Search(pattern, null, null);
		}

		/// <summary>
		/// The worker starts immediately, with the pattern passed as its argument.
		/// </summary>
		public SearchWorker SearchAsync(string pattern, SearchWorker.CompletedEventHandler completedHandler = null)
		{
			BackgroundWorker worker = new BackgroundWorker();
			worker.DoWork += SearchWorkerDoWork;
			SearchWorker searchWorker = new SearchWorker(worker, completedHandler);
			worker.RunWorkerAsync(pattern);
			return searchWorker;
		}

		private delegate bool SearchAbortProc(object arg);
		
		/// <summary>
		/// Runs on the worker thread. The abort callback reads CancellationPending, so Search can
		/// return null midway, and setting args.Cancel makes completion report Cancelled.
		/// Exceptions are logged and swallowed, leaving Result null.
		/// </summary>
		private void SearchWorkerDoWork(object sender, DoWorkEventArgs args)
		{
			string pattern = args.Argument as string;
			if (String.IsNullOrEmpty(pattern))
			{
				args.Result = null;
				return;
			}
			try
			{
				args.Result = Search(pattern, arg => ((BackgroundWorker) arg).CancellationPending, sender);
				args.Cancel = ((BackgroundWorker) sender).CancellationPending;
			}
			catch (Exception e)
			{
				Logger.WarnException("Search failed", e);
			}
		}
		
		/// <summary>
		/// Example: "c++" becomes "c\+\+".
		/// </summary>
		private MatchEvaluator _escapeCharsReplaceProc = m => @"\" + m.Groups[0].Value;

		/// <summary>
		/// Splits on whitespace, e.g. "  new  video " gives ["new", "video"]; returns null when
		/// there are no words.
		/// </summary>
		private IList<string> SplitByWords(string input)
		{
			MatchCollection matches = Regex.Matches(input, @"(\S+)\s*");
			if (matches.Count > 0)
			{
				List<string> res = new List<string>();
				foreach (Match match in matches)
				{
					res.Add(match.Groups[1].Value);
				}
				return res;
			}
			return null;
		}
		
		/// <summary>
		/// Each word yields three kinds of match: fw for a whole word, bw for the start of a longer
		/// word, and iw for the word following at least one other character. Regex.Match takes the
		/// earliest position where any alternative fits, so "fun" is fw in "Fun day", bw in "Funny"
		/// and iw in "refund".
		/// </summary>
		private IList<string> MakePatterns(IList<string> words)
		{
			if (words == null)
			{
				return null;
			}
			IList<string> res = new List<string>();
			string prepared;
			foreach (string word in words)
			{
				prepared = Regex.Replace(word, _escapeCharsReplacePattern, _escapeCharsReplaceProc);
				res.Add(String.Format(
					@"(?<fw>^{0}(\s+|$))|(?<fw>\s+{0}(\s+|$))|(?<bw>^{0}\S+)|(?<bw>\s+{0}\S+)|(?<iw>\S+{0}\S*)",
					prepared));
			}
			return res;
		}

		/// <summary>
		/// Works on a copy taken under the lock, so concurrent Append or Remove calls do not
		/// disturb the loop. Abort is checked before each entry and each pattern; an abort returns
		/// null. Example: words "cat video" against the title "Funny cat videos" give "cat" fw (4)
		/// plus "video" bw (3), a score of 7.
		/// </summary>
		private IList<Download> Search(string pattern, SearchAbortProc abortProc = null, object abortProcArgument = null)
		{
			List<Download> result = null;
			Dictionary<Download, int> intermediateResult = new Dictionary<Download, int>();
			IList<string> rawPatterns = SplitByWords(pattern);
			IList<string> patterns = MakePatterns(rawPatterns);
			if (patterns == null)
			{
				return result;
			}
			int fullWordsCount;
			int beginWordsCount;
			int endWordsCount;
			int identitiesCount;
			Match serviceNameMatch;
			Match match;
			int resultMatchCount;

			List<Download> downloads;
			lock (_downloads) downloads = _downloads.ToList();
			foreach (Download download in downloads)
			{
				if ((abortProc != null) && (abortProc(abortProcArgument)))
				{
					return null;
				}
				fullWordsCount = 0;
				beginWordsCount = 0;
				endWordsCount = 0;
				identitiesCount = 0;
				foreach (string curPattern in patterns)
				{
					if ((abortProc != null) && (abortProc(abortProcArgument)))
					{
						return null;
					}
					// Case-insensitive, so "CAT" matches "cat".
					match = Regex.Match(download.Title, curPattern, RegexOptions.IgnoreCase);
					if (match.Success)
					{
						if (match.Groups["fw"].Success)
						{
							++fullWordsCount;
							continue;
						}
						if (match.Groups["bw"].Success)
						{
							++beginWordsCount;
							continue;
						}
						++endWordsCount;
					}
				}

				serviceNameMatch = Regex.Match(download.Url, _urlPattern);
				if (serviceNameMatch.Groups[2].Success)
				{
					serviceNameMatch = Regex.Match(serviceNameMatch.Groups[2].Value, _serviceNamePattern);
					if (serviceNameMatch.Groups[3].Success)
					{
						// Unlike the title match, this compares the raw words with exact
						// case-sensitive equality against the site label, adding 1 per equal word.
						foreach (string word in rawPatterns)
						{
							if (word == serviceNameMatch.Groups[3].Value)
							{
								++identitiesCount;
							}
						}
					}
				}

				// Weights are 4 per whole word, 3 per word start, 2 per other match, and 1 per
				// site-label word; entries scoring 0 are left out.
				resultMatchCount = fullWordsCount*4 + beginWordsCount*3 + endWordsCount*2 + identitiesCount;
				if (resultMatchCount > 0)
				{
					intermediateResult.Add(download, resultMatchCount);
				}
			}

			// Ordered by descending score.
			result = new List<Download>(intermediateResult
				.OrderByDescending(pair => pair.Value)
				.Select(pair => pair.Key));
			return result;
		}
		
		// ------------------------------------------------------------------------------------
		// events
		// ------------------------------------------------------------------------------------
		public delegate void AppendEventHandler(object sender, Download download);
		/// <summary>
		/// Raised by Append and by every item loaded from XML.
		/// </summary>
		public event AppendEventHandler AppendEvent;

		private void OnAppend(Download download)
		{
			if (AppendEvent != null)
			{
				AppendEvent(this, download);
			}
		}

		/// <summary>
		/// Also raised by the Clear at the start of every load.
		/// </summary>
		public event EventHandler ClearEvent;
		
		private void OnClear()
		{
			if (ClearEvent != null)
			{
				ClearEvent(this, new EventArgs());
			}
		}

		public delegate void RemoveEventHandler(object sender, Download download);
		public event RemoveEventHandler RemoveEvent;

		private void OnRemove(Download download)
		{
			if (RemoveEvent != null)
			{
				RemoveEvent(this, download);
			}
		}
	}
}
