/*
 * Supplies a picture for each video height: the constructor fills one bitmap property per height
 * from ModelResources, and GetByVideoHeight maps a VideoHeight value to the matching property,
 * with a fallback for any value it does not list.
 */
using VideoDownloader.Model.Enums;

namespace VideoDownloader.Model
{
    public class VideoSizePicture
    {
        /// <summary>
        /// The private setters mean these properties are assigned only inside this class, which
        /// happens once in the constructor.
        /// </summary>
        public System.Drawing.Bitmap _144P
        {
            get;
            private set;
        }

        public System.Drawing.Bitmap _180P
        {
            get;
            private set;
        }

        public System.Drawing.Bitmap _240P
        {
            get;
            private set;
        }

        public System.Drawing.Bitmap _360P
        {
            get;
            private set;
        }

        public System.Drawing.Bitmap _480P
        {
            get;
            private set;
        }

        public System.Drawing.Bitmap _720P
        {
            get;
            private set;
        }
        public System.Drawing.Bitmap _1080P
        {
            get;
            private set;
        }

        public System.Drawing.Bitmap _4K
        {
            get;
            private set;
        }

        public System.Drawing.Bitmap _1440P
        {
            get; 
            private set;
        }

        /// <summary>
        /// Each of the nine properties is set here, and each resource name matches its property
        /// except _4K, which takes ModelResources._4k.
        /// </summary>
        public VideoSizePicture()
        {
            _144P = ModelResources._144;
            _180P = ModelResources._180;
            _240P = ModelResources._240;
            _360P = ModelResources._360;
            _480P = ModelResources._480;
            _720P = ModelResources._720;
            _1080P = ModelResources._1080;
            _4K = ModelResources._4k;
            _1440P = ModelResources._1440;
        }

        /// <summary>
        /// Adding a VideoHeight member needs a new case here, or that member falls through to the
        /// default.
        /// </summary>
        public System.Drawing.Bitmap GetByVideoHeight(VideoHeight height)
        {
            switch (height)
            {
                case VideoHeight._144p:
                    return _144P;
                case VideoHeight._180p:
                    return _180P;
                case VideoHeight._240p:
                    return _240P;
                case VideoHeight._360p:
                    return _360P;
                case VideoHeight._480p:
                    return _480P;
                case VideoHeight._720p:
                    return _720P;
                case VideoHeight._1080p:
                    return _1080P;
                case VideoHeight._1440p:
                    return _1440P;
                case VideoHeight._4K:
                    return _4K;
                // Any unmatched value, such as an integer cast to VideoHeight outside the listed
                // members, gets the 180p picture rather than null or an exception.
                default:
                    return _180P;
            }
        }
    }
}
