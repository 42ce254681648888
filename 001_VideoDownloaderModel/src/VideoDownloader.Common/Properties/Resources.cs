/*
 * Typed access to the bitmaps embedded in this assembly under the base name
 * VideoDownloader.Common.Properties.Resources, one read-only property per image. Each getter asks
 * the shared ResourceManager for the object whose key is the property's name and casts it to
 * Bitmap.
 */
namespace VideoDownloader.Common.Properties
{
    /// <summary>
    /// Site logos (blank placeholders) of the common library
    /// </summary>
    internal static class Resources
    {
        /// <summary>
        /// Cached manager, shared by all the getters below.
        /// </summary>
        private static System.Resources.ResourceManager _resourceManager;

        internal static System.Resources.ResourceManager ResourceManager
        {
            get
            {
                // Built on first access and reused after that; the base name must match the
                // embedded resources, or every lookup throws MissingManifestResourceException.
                return _resourceManager ?? (_resourceManager = new System.Resources.ResourceManager("VideoDownloader.Common.Properties.Resources", typeof(Resources).Assembly));
            }
        }

        /// <summary>
        /// The leading underscore is there because a C# identifier cannot begin with a digit; the
        /// resource key keeps the same underscore.
        /// </summary>
        internal static System.Drawing.Bitmap _56com
        {
            // GetObject returns null for a key it does not find, and casting null gives null, so a
            // missing image shows up as a null Bitmap; an object of another type throws
            // InvalidCastException.
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("_56com"); }
        }

        /// <summary>
        /// The underscore is needed because break is a C# keyword; the key is looked up with the
        /// underscore too.
        /// </summary>
        internal static System.Drawing.Bitmap _break
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("_break"); }
        }

        /// <summary>
        /// Like every getter in this class, the key is the property name spelled exactly, so
        /// renaming a property without renaming its resource makes the getter return null.
        /// </summary>
        internal static System.Drawing.Bitmap comedycentral
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("comedycentral"); }
        }

        internal static System.Drawing.Bitmap dailymotion
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("dailymotion"); }
        }

        internal static System.Drawing.Bitmap facebook
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("facebook"); }
        }

        internal static System.Drawing.Bitmap globotv
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("globotv"); }
        }

        internal static System.Drawing.Bitmap google
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("google"); }
        }

        internal static System.Drawing.Bitmap himado
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("himado"); }
        }

        internal static System.Drawing.Bitmap howcast
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("howcast"); }
        }

        internal static System.Drawing.Bitmap hulu
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("hulu"); }
        }

        internal static System.Drawing.Bitmap jizzhut
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("jizzhut"); }
        }

        internal static System.Drawing.Bitmap liveleak
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("liveleak"); }
        }

        /// <summary>
        /// The key keeps the underscore as written; no separator is translated between property and
        /// key.
        /// </summary>
        internal static System.Drawing.Bitmap mail_ru
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("mail_ru"); }
        }

        internal static System.Drawing.Bitmap megaporn
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("megaporn"); }
        }

        internal static System.Drawing.Bitmap megavideo
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("megavideo"); }
        }

        internal static System.Drawing.Bitmap metacafe
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("metacafe"); }
        }

        internal static System.Drawing.Bitmap movieclips
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("movieclips"); }
        }

        internal static System.Drawing.Bitmap mtv
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("mtv"); }
        }

        internal static System.Drawing.Bitmap myvideo
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("myvideo"); }
        }

        internal static System.Drawing.Bitmap nicovideo
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("nicovideo"); }
        }

        internal static System.Drawing.Bitmap pandora
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("pandora"); }
        }

        internal static System.Drawing.Bitmap photobucket
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("photobucket"); }
        }

        internal static System.Drawing.Bitmap pideo
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("pideo"); }
        }

        internal static System.Drawing.Bitmap pornhub
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("pornhub"); }
        }

        internal static System.Drawing.Bitmap pornotube
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("pornotube"); }
        }

        /// <summary>
        /// Keys are case-sensitive as written here, camel case included.
        /// </summary>
        internal static System.Drawing.Bitmap privateVideo
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("privateVideo"); }
        }

        internal static System.Drawing.Bitmap redtube
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("redtube"); }
        }

        internal static System.Drawing.Bitmap rutube
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("rutube"); }
        }

        internal static System.Drawing.Bitmap saymove
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("saymove"); }
        }

        internal static System.Drawing.Bitmap southparkstudios
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("southparkstudios"); }
        }

        internal static System.Drawing.Bitmap stupid
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("stupid"); }
        }

        internal static System.Drawing.Bitmap thedailyshow
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("thedailyshow"); }
        }

        internal static System.Drawing.Bitmap tube8
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("tube8"); }
        }

        internal static System.Drawing.Bitmap tubeplus
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("tubeplus"); }
        }

        internal static System.Drawing.Bitmap veoh
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("veoh"); }
        }

        internal static System.Drawing.Bitmap vevo
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("vevo"); }
        }

        internal static System.Drawing.Bitmap videofc2
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("videofc2"); }
        }

        internal static System.Drawing.Bitmap vimeo
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("vimeo"); }
        }

        internal static System.Drawing.Bitmap vkontakte
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("vkontakte"); }
        }

        internal static System.Drawing.Bitmap xhamster
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("xhamster"); }
        }

        internal static System.Drawing.Bitmap xnxx
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("xnxx"); }
        }

        internal static System.Drawing.Bitmap xvideos
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("xvideos"); }
        }

        internal static System.Drawing.Bitmap yandex
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("yandex"); }
        }

        internal static System.Drawing.Bitmap youjizz
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("youjizz"); }
        }

        internal static System.Drawing.Bitmap youku
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("youku"); }
        }

        internal static System.Drawing.Bitmap youporn
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("youporn"); }
        }

        internal static System.Drawing.Bitmap youtube
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("youtube"); }
        }
    }
}
