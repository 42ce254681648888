/*
 * An IOException subtype that also carries an output string, read-only through RtmpDumpOutput, so
 * handlers catching IOException receive it too.
 */
using System.IO;

namespace AlvaLin
{
    public class RtmpException : IOException
    {
        public RtmpException()
        {
            // Empty rather than null, so this constructor never leaves the output null.
            _rtmpDumpOutput = "";
        }

        public RtmpException(string message)
            : base(message)
        {
            _rtmpDumpOutput = "";
        }

        public RtmpException(string message, string rtmpDumpOutput)
            : base(message)
        {
            _rtmpDumpOutput = rtmpDumpOutput;
        }

        public string RtmpDumpOutput
        {
            get
            {
                return _rtmpDumpOutput;
            }
        }

        /// <summary>
        /// Assigned only in constructors and never changed afterwards.
        /// </summary>
        private string _rtmpDumpOutput;
    }
}
