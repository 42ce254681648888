/*
 * Serializable stages of opening a media item, from opening through fetching info.
 */
using System;

namespace VideoDownloader.Model.Enums
{
    [Serializable]
    public enum MediaFileStatus
    {
        Opening,
        LoggingIn,
        LogginSuccess,
        GettingInfo
    }
}
