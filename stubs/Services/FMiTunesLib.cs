// Stand-in for iTunes and the maker's FMiTunesLib bridge to it: iTunes is found at once and keeps, in memory,
// the tracks it is given.
using System.Collections.Generic;

namespace FMiTunesLib
{
    public class State
    {
        public enum ErrorCode
        {
            NoError,
            NotInitialized,
            FileNotFound
        }
    }

    public class iTunesProcessor
    {
        private static readonly List<string> _library = new List<string>();
        private bool _initialized;

        /// <summary>The tracks iTunes holds</summary>
        public static IList<string> Library
        {
            get { lock (_library) return _library.ToArray(); }
        }

        public State.ErrorCode detectITunes(ref bool detected)
        {
            detected = true;
            return State.ErrorCode.NoError;
        }

        public State.ErrorCode initialize()
        {
            _initialized = true;
            return State.ErrorCode.NoError;
        }

        public State.ErrorCode addTrack(string fileName)
        {
            if (!_initialized)
                return State.ErrorCode.NotInitialized;
            if (!System.IO.File.Exists(fileName))
                return State.ErrorCode.FileNotFound;
            lock (_library) _library.Add(fileName);
            return State.ErrorCode.NoError;
        }

        public void freeITunesLib()
        {
            _initialized = false;
        }
    }
}
