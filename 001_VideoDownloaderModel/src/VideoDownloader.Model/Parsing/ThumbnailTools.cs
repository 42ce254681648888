/*
 * Fetches images and scales them into thumbnails no larger than a maximum size, which is 64 by 48
 * unless another size is given. LoadImage downloads an image over HTTP, optionally through a
 * proxy. FitImage shrinks an image to fit while keeping its aspect ratio and uses a built-in image
 * when given null. CreatePlaylistThumbnail tiles four images into one thumbnail of the maximum
 * size.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Net;
using System.IO;
using System.Windows.Interop;
using System.Windows;



namespace VideoDownloader.Model.Parsing
{
    /// <summary>
    /// Provides thumbnail handling.
    /// </summary>
    public class ThumbnailTools : IThumbnailTools
    {
        private readonly System.Drawing.Size MaxThumbnailSize = new System.Drawing.Size(64, 48);

        public ThumbnailTools()
        {
            
        }

        public ThumbnailTools(System.Drawing.Size maxSize)
        {
            MaxThumbnailSize = maxSize;
        }
        /// <summary>
        /// Loads image from internet.
        /// </summary>
        /// <param name="url">Image url.</param>
        public Bitmap LoadImage(string url, CookieContainer cookie = null, bool isProxyEnabled = false, Proxy proxy = null)
        {
            if (string.IsNullOrEmpty(url))
            {
                return null;
            }
            HttpWebResponse response = null;
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                if (isProxyEnabled && proxy != null)
                {
                    // The proxy is used only when the flag is set and a proxy is given.
                    request.Proxy = new WebProxy(proxy.Address, proxy.Port);
                }
                response = (HttpWebResponse)request.GetResponse();
                Bitmap image = null;
                Stream stream = response.GetResponseStream();
                if (stream != null)
                {
                    // Copied into a new Bitmap, which does not depend on the response stream that
                    // the finally block closes.
                    using (var loaded = new Bitmap(stream)) image = new Bitmap(loaded);
                }
                return image;
            }
            catch (Exception ex)
            {
                // Any network or decoding failure is traced and gives null.
                Trace.TraceError(ex.Message);
                return null;
            }
            finally
            {
                if (response != null)
                {
                    response.Close();
                }
            }
        }

        public static Bitmap LoadThumbnailFromDisk(string thumbnailPath)
        {
            // Returns null when the file is missing or cannot be read as an image.
            if (!File.Exists(thumbnailPath)) return null;
            
            try
            {
                return new Bitmap(thumbnailPath);
            }
            catch (Exception)
            {
                return null;
            }
        }
        /// <summary>
        /// Fit image in max size.
        /// </summary>
        /// <param name="sourceThumbnail">Source thumbnail.</param>
        public Bitmap FitImage(Bitmap sourceThumbnail)
        {
            if (sourceThumbnail == null)
            {
                sourceThumbnail = ModelResources.noImage;
            }

            System.Drawing.Size newSize = sourceThumbnail.Size;
            // Width is fitted first, then height, keeping the ratio; smaller images are not
            // enlarged. Example with 64x48: 200x100 becomes 64x32; 100x300 becomes 64x192 and then
            // 16x48.
            if (sourceThumbnail.Width > MaxThumbnailSize.Width)
            {
                newSize = sourceThumbnail.Size;
                newSize.Width = MaxThumbnailSize.Width;
                newSize.Height = (int)((double)MaxThumbnailSize.Width / sourceThumbnail.Width * sourceThumbnail.Height);
            }
            if (newSize.Height > MaxThumbnailSize.Height)
            {
                System.Drawing.Size scaledSize = newSize;
                scaledSize.Height = MaxThumbnailSize.Height;
                scaledSize.Width = (int)((double)MaxThumbnailSize.Height / newSize.Height * newSize.Width);
                newSize = scaledSize;
            }
            return sourceThumbnail.GetThumbnailImage(newSize.Width, newSize.Height, ThumbnailCallback, new IntPtr()) as Bitmap;
        }
        
        /// <summary>
        /// Generates playlist thumbnail from the given thumbnails list.
        /// </summary>
        /// <param name="thumbnails">The thumbnails list.</param>
        public Bitmap CreatePlaylistThumbnail(IList<Bitmap> thumbnails)
        {
            Bitmap result = null;
            // Four or more images give a 2x2 grid of half-size tiles, and only the first four are
            // used. Tiles after the first row or column start one pixel early, so with 64x48 they
            // sit at x 0 and 31 and at y 0 and 23.
            if (thumbnails.Count >= 4)
            {
                result = new Bitmap(MaxThumbnailSize.Width,MaxThumbnailSize.Height);

                int width = MaxThumbnailSize.Width/2;
                int height = MaxThumbnailSize.Height/2;

                Graphics gfx = Graphics.FromImage(result);
                gfx.DrawImage(thumbnails[0],    0,          0,          width,  height);
                gfx.DrawImage(thumbnails[1],    width - 1,  0,          width,  height);
                gfx.DrawImage(thumbnails[2],    0,          height - 1, width,  height);
                gfx.DrawImage(thumbnails[3],    width - 1,  height - 1, width,  height);
                gfx.Dispose();
            }
            else
            {
                if (thumbnails.Count > 0)
                {
                    // With one to three images the first is returned itself, unscaled; an empty
                    // list gives null.
                    result = thumbnails[0];
                } 
            }
            return result;        
        }
       
        /// <summary>
        /// Abort callback that GetThumbnailImage requires; it is not called anywhere else here.
        /// </summary>
        private bool ThumbnailCallback()
        {
            return true;
        }



    }
}
