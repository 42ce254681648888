using System;
using System.Collections.Generic;

namespace AlvaLin
{
    public enum Protocol
    {
        /// <summary>
        /// Zero, so a default Protocol value is UNKNOWN.
        /// </summary>
        UNKNOWN = 0,

        HTTP,
        RTMP,
    }

    [Serializable]
    public struct RtmpConnectionInfo
    {
        public string app;                  // Server application name, e.g. "ondemand"
        public string playpath;             // Stream identifier to play or to publish
        public string pageUrl;
        public string flashUrl;
        /// <summary>
        /// Copies of this struct share one list.
        /// </summary>
        public List<string> additionalParam;
    }
}
