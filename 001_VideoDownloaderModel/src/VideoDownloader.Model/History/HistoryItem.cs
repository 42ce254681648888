/*
 * Holds one entry of the download history: URL, title, output path, time, site id, duration, size,
 * adult flag, a second URL and a thumbnail. It is built either from fresh download data, where the
 * given Bitmap is shrunk to fit 100 by 100 and turned into a frozen WPF image, or from a
 * HistoryItem element written by SaveToXml. The first save writes the thumbnail as a JPEG with a
 * random name in the history thumbnail folder. Thumbnail later reads it back from that path when
 * only the path is known. Remove drops the image and deletes its file, and CompareTo orders items
 * by Time.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Media.Imaging;
using System.Xml;
using VideoDownloader.Model.Parsing;
using System.Windows;

namespace VideoDownloader.Model.History
{
    public class HistoryItem : IComparable
    {
        /// <summary>
        /// Bounds for the thumbnail kept in memory and saved to disk; larger images are scaled down
        /// to fit, keeping their aspect ratio.
        /// </summary>
        private readonly System.Drawing.Size HistoryItemThumbnailSize
            = new System.Drawing.Size(100, 100);

        #region Data

        /// <summary>
        /// Path of the saved JPEG. It is null or empty until the first save, or when the file named
        /// in the XML was missing at load.
        /// </summary>
        private string _thumbPath;
        /// <summary>
        /// Frozen image cache, filled at construction from a Bitmap or lazily from _thumbPath by
        /// Thumbnail.
        /// </summary>
        private BitmapSource _thumbnail;
        /// <summary>
        /// Shared by all items for choosing thumbnail file names.
        /// </summary>
        private static Random _randomizer = new Random();

        /// <summary>
        /// Frees the GDI bitmap handle that Bitmap.GetHbitmap creates in LoadImage.
        /// </summary>
        [DllImport("gdi32.dll")]
        public static extern bool DeleteObject(IntPtr hObject);

        #endregion

        #region Construction

        /// <summary>
        /// Sets defaults that optional attributes missing from the element leave in place; a
        /// missing url or title makes LoadFromXml throw IOException.
        /// </summary>
        internal HistoryItem(XmlElement element)
        {
            AnotherUrl = string.Empty;
            Url = "";
            Title = "";
            _thumbPath = "";
            OutputPath = "";
            Time = new DateTime();
            Duration = TimeSpan.Zero;
            Size = 0;
            SiteId = default(AlvaLin.SiteID);
            LoadFromXml(element);
        }

        #endregion

        #region Xml

        internal void LoadFromXml(XmlElement element)
        {
            Url = element.GetAttribute("url");
            if (string.IsNullOrEmpty(Url))
            {
                throw new IOException("Necessary attribute \"url\" wasn't found");
            }
            Title = element.GetAttribute("title");
            if (string.IsNullOrEmpty(Title))
            {
                throw new IOException("Necessary attribute \"title\" wasn't found");
            }

            var attr = element.GetAttribute("output_path");
            if (!string.IsNullOrEmpty(attr))
            {
                OutputPath = attr;
            }

            attr = element.GetAttribute("thumb_path");
            if (!string.IsNullOrEmpty(attr))
            {
                try
                {
                    // A thumbnail file that no longer exists is dropped, so Thumbnail returns null
                    // instead of failing to decode it.
                    if (System.IO.File.Exists(attr)) 
                        _thumbPath = attr;
                }
                catch {}      
            }

            attr = element.GetAttribute("time");
            if(!string.IsNullOrEmpty(attr))
            {
                // The invariant culture matches the "G" format that SaveToXml writes, so times
                // round-trip regardless of the machine's culture.
                Time = DateTime.Parse(attr, DateTimeFormatInfo.InvariantInfo);
            }

            attr = element.GetAttribute("site_id");
            if(!string.IsNullOrEmpty(attr))
            {
                // Parsed ignoring case; an unknown name throws, and History's loader then skips
                // the whole item.
                SiteId = (AlvaLin.SiteID)Enum.Parse(typeof(AlvaLin.SiteID), attr, true);
            }

            attr = element.GetAttribute("duration");
            if(!string.IsNullOrEmpty(attr))
            {
                Duration = TimeSpan.Parse(attr, DateTimeFormatInfo.InvariantInfo);
            }

            attr = element.GetAttribute("size");
            if(!string.IsNullOrEmpty(attr))
            {
                Size = Double.Parse(attr, NumberFormatInfo.InvariantInfo);
            }

            attr = element.GetAttribute("is_adult");
            if(!string.IsNullOrEmpty(attr))
            {
                // Any non-zero integer counts as true; SaveToXml writes 1 or 0.
                IsAdult = (Int32.Parse(attr) != 0);
            }

            attr = element.GetAttribute("another_url");
            if(!string.IsNullOrEmpty(attr))
            {
                AnotherUrl = attr;
            }
        }

        internal void SaveToXml(XmlElement element)
        {
            // Writes the thumbnail file first so that thumb_path below holds its new path.
            if (_thumbnail != null)
            {
                SaveThumbnail();
            }
            
            element.SetAttribute("url", Url);
            element.SetAttribute("title", Title);
            element.SetAttribute("output_path", OutputPath);
            element.SetAttribute("thumb_path", _thumbPath);
            element.SetAttribute("time", Time.ToString("G", DateTimeFormatInfo.InvariantInfo));
            element.SetAttribute("site_id", SiteId.ToString());
            element.SetAttribute("duration", Duration.ToString("G", DateTimeFormatInfo.InvariantInfo));
            element.SetAttribute("size", Size.ToString(NumberFormatInfo.InvariantInfo));
            element.SetAttribute("is_adult", (IsAdult ? 1 : 0).ToString());
            element.SetAttribute("another_url", AnotherUrl);
        }

        #endregion

        #region Remove

        /// <summary>
        /// Drops the image and deletes its file. Any failure, including having no path, is ignored,
        /// and in that case _thumbPath keeps its value.
        /// </summary>
        internal void Remove()
        {
            try
            {
                _thumbnail = null;
                File.Delete(_thumbPath);
                _thumbPath = null;
            }
            catch
            {

            }
        }

        #endregion

        #region Properties

        internal HistoryItem(string url, string title, string outputPath, DateTime time, Bitmap thumbnail, AlvaLin.SiteID siteId, TimeSpan duration, double size, bool isAdult, string anotherUrl = null)
        {
            Url = url;
            Title = title;
            OutputPath = outputPath;
            Time = time;
            _thumbPath = null;
            // The path stays null so that the first save writes this image to a new file.
            _thumbnail = LoadImage(thumbnail);
            SiteId = siteId;
            Duration = duration;
            Size = size;
            IsAdult = isAdult;

            AnotherUrl = !string.IsNullOrEmpty(anotherUrl)
                ? anotherUrl
                : string.Empty;
        }

        /// <summary>
        /// Returns null when there is no path or the file cannot be decoded. A null result is not
        /// cached, so the next read tries again.
        /// </summary>
        private BitmapSource ReloadThumbnail()
        {
            if (string.IsNullOrEmpty(_thumbPath))
            {
                return null;
            }

            BitmapSource imageSource = null;

            try
            {
                imageSource = LoadImage(_thumbPath);
            }
            catch
            { }

            _thumbnail = imageSource;
            return _thumbnail;
        }

        private BitmapSource LoadImage(string thumbPath)
        {
            // OnLoad decodes the whole file now, so the file is not held open; Freeze makes the
            // image usable from any thread.
            BitmapFrame image = new JpegBitmapDecoder(new Uri(thumbPath, UriKind.RelativeOrAbsolute), BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.OnLoad).Frames[0];
            image.Freeze();    
            return image;                     
        }

        private BitmapSource LoadImage(System.Drawing.Bitmap bitmap)
        {
            ThumbnailTools tools = new ThumbnailTools(HistoryItemThumbnailSize);
            System.Drawing.Bitmap fitImage = tools.FitImage(bitmap);
            IntPtr hBitmap = fitImage.GetHbitmap();
            BitmapSizeOptions bitmapSizeOptions = BitmapSizeOptions.FromEmptyOptions();
               
            // Copies the pixels into a WPF image; the GDI handle is freed afterwards because each
            // GetHbitmap call allocates one.
            BitmapSource output = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(hBitmap, IntPtr.Zero, Int32Rect.Empty, bitmapSizeOptions);
            DeleteObject(hBitmap);
            output.Freeze();
            return output;
        }

        private void SaveThumbnail()
        {
            if (_thumbnail == null)
            {
                return;
            }
            // Each thumbnail is written at most once; later saves reuse the stored path.
            if (!string.IsNullOrEmpty(_thumbPath))
            {
                return;
            }

            _thumbPath = GenerateThumbnailPath();
            var directoryPath = Path.GetDirectoryName(_thumbPath);
            if (!Directory.Exists(directoryPath))
            {
                Directory.CreateDirectory(directoryPath);
            }
            SaveImage(_thumbPath, _thumbnail);
        }

        private void SaveImage(string path, BitmapSource image)
        {
            using (var outputStream = new FileStream(path, FileMode.Create))
            {
                var encoder = new JpegBitmapEncoder
                    {
                        Frames = {BitmapFrame.Create(image)}
                    };
                encoder.Save(outputStream);
            }
        }

        /// <summary>
        /// Picks a file name in the thumbnails folder that does not exist yet. The first ten tries
        /// use random numbers. After that it counts up from a random seed, e.g. seed 0x1A and i =
        /// 10 give the name 24. Names are upper-case hex with no extension.
        /// </summary>
        private string GenerateThumbnailPath()
        {
            var output = "";
            var name = "";
            var path = "";

            int i = 0;
            var seed = _randomizer.Next(0, int.MaxValue);
            while (string.IsNullOrEmpty(output))
            {
                if (i < 10)
                {
                    name = Convert.ToString(_randomizer.Next(0, int.MaxValue), 16).ToUpper();
                }
                else
                {
                    name = Convert.ToString(seed + i, 16).ToUpper();
                }

                path = Path.Combine(History.GetHistoryThumbnailDirectoryPath(), name);
                if (File.Exists(path))
                {
                    ++i;
                }
                else
                {
                    output = path;
                    break;
                }
            }
            return output;
        }
        #region Public

        public string Url { get; private set; }

        public string Title { get; private set; }

        public string OutputPath { get; private set; }

        public string ThumbnailPath
        {
            get
            {
                return _thumbPath;
            }
        }

        public DateTime Time { get; private set; }

        public BitmapSource Thumbnail
        {
            get
            {
                // Reloads from disk only while the cache is empty.
                return _thumbnail ??
                       ReloadThumbnail();
            }
        }

        public AlvaLin.SiteID SiteId { get; private set; }

        public double Size { get; private set; }

        public TimeSpan Duration { get; private set; }

        public bool IsAdult { get; private set; }

        public string AnotherUrl { get; private set; }


        #endregion

        #endregion

        #region IComparable implementation

        /// <summary>
        /// Orders by Time only; null or an object that is not a HistoryItem throws
        /// ArgumentException.
        /// </summary>
        public int CompareTo(object obj)
        {
            var historyItem = obj as HistoryItem;
            if (historyItem == null)
            {
                throw new ArgumentException();
            }
            return Time.CompareTo(historyItem.Time);
        }

        #endregion
    }
}
