/*
 * Declares the .NET view of a COM media-source library: a transition enum and three interfaces.
 * They cover opening a file source, reading per-track codec formats, and adding tracks from other
 * sources to a reader. Calls go to the COM object by IID and DispId. Returned objects come back as
 * plain IUnknown references that the caller casts to the interface it needs.
 * IMediaSourceSyncReader extends IMediaSourceStreams, so a reader also exposes Close and
 * GetTrackCodecFormat.
 */
#pragma warning disable 1591

namespace FMMediaSourceLib
{

    /// <summary>
    /// RANDOM is -1, set apart from the concrete transitions numbered 0 to 5, so a check for a
    /// negative value separates it from them.
    /// </summary>
    [System.Runtime.InteropServices.TypeIdentifierAttribute("21365bb8-55e5-4d5f-8fc9-b56d5a1de903", "FMMediaSourceLib.FM_TRANSITION")]
    public enum FM_TRANSITION
    {

        FM_TRANSITION_RANDOM = -1,

        FM_TRANSITION_NONE = 0,

        FM_TRANSITION_FADE = 1,

        FM_TRANSITION_LEFT = 2,

        FM_TRANSITION_RIGHT = 3,

        FM_TRANSITION_TOP = 4,

        FM_TRANSITION_BOTTOM = 5,
    }

    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("4812405D-07C3-4717-8FE3-25D7B8867718")]
    [System.Runtime.InteropServices.TypeIdentifierAttribute()]
    public interface IMediaSourceFile : IMediaSourceContainer
    {

        /// <summary>
        /// The new keyword hides the base interface's Close, so calls through an IMediaSourceFile
        /// reference use this declaration and its DispId 5.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(5)]
        new void Close();

        /// <summary>
        /// The result is marshalled as an IUnknown, so it arrives as a generic object that must be
        /// cast to a specific COM interface before use.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IUnknown)]
        [System.Runtime.InteropServices.DispIdAttribute(200)]
        object GetFormat();

        /// <summary>
        /// The file name is sent as a BSTR, and the integer result is handed back to the caller
        /// unchanged.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(301)]
        int Open([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string FileName);
    }

    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("3D09445C-EFDF-4126-AEA3-EE7D35342AA3")]
    [System.Runtime.InteropServices.TypeIdentifierAttribute()]
    public interface IMediaSourceStreams : IMediaSource
    {

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(5)]
        new void Close();

        /// <summary>
        /// Selects a track by type and index and returns its format as an untyped IUnknown object,
        /// in the same way as GetFormat.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IUnknown)]
        [System.Runtime.InteropServices.DispIdAttribute(14)]
        object GetTrackCodecFormat([System.Runtime.InteropServices.InAttribute()] int TrackType, [System.Runtime.InteropServices.InAttribute()] int TrackIndex);
    }

    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("9FBD481C-2888-432B-BAD8-BD4CFED30DC4")]
    [System.Runtime.InteropServices.TypeIdentifierAttribute()]
    public interface IMediaSourceSyncReader : IMediaSourceStreams
    {

        /// <summary>
        /// Takes the source as an IUnknown plus a track number within that source, so a track
        /// numbered one way in its source can be placed under another number in this reader.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(200)]
        void AddTrack([System.Runtime.InteropServices.InAttribute()] int TrackType, [System.Runtime.InteropServices.InAttribute()] int TrackNumber, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IUnknown)] object pSource, [System.Runtime.InteropServices.InAttribute()] int SourceTrackNumber);

        /// <summary>
        /// Returns, through out parameters filled by the COM object, the source object and source
        /// track number for a given track type and number. The parameters pair with those of
        /// AddTrack.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(201)]
        void GetTrack([System.Runtime.InteropServices.InAttribute()] int TrackType, [System.Runtime.InteropServices.InAttribute()] int TrackNumber, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IUnknown)] out object ppSource, out int pSourceTrackNumber);
    }
}
