/*
 * Serializable set of parsing outcomes, with Success as the zero default. New members are safest
 * at the end, since inserting one shifts the numeric value of every later member.
 */
using System;

namespace VideoDownloader.Model.Enums
{
    [Serializable]
    public enum ParsingResult
    {
        Success,
        Failed,
        CancelParsing,
        InternetProblems,
        InvalidRegionError,
        MTVFullEpisodes,
        AnotherSite,
        NoLinks,
        EmptyVideoList,
        PrivateVideo,
        NewAccountSuccess,
        TryingSnifferForPrivateVideo,
        TryingNextSavedAccount,
        CaptureErrorPlayVideo,
        SnifferLoginFailed,
        ReopenWithSniffer
    }
}
