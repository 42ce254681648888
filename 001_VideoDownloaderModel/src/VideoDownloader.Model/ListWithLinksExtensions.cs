/*
 * Helpers that find a link in a list by its VideoType format.
 */
using System.Collections.Generic;
using VideoDownloader.Model.Enums;
using VideoDownloader.Model.Parsing;

namespace VideoDownloader.Model {
    public static class ListWithLinksExtensions {
        public static bool ContainFormat( this List<Link> list, VideoFormat format ) {
            return list.Exists( link => link.VideoType == format );
        }

        /// <summary>
        /// Returns null for a null list or when no link has the format; with duplicates, the first
        /// match wins. Called directly, ContainFormat throws on a null list.
        /// </summary>
        public static Link GetLinkByFormat( this List<Link> list, VideoFormat format ) {
            if( list == null ) {
                return null;
            }
            if( !ContainFormat( list, format ) ) {
                return null;
            }
            return list.Find( link => link.VideoType == format );
        }
    }
}
