/*
 * Declares the .NET view of a COM media-format library: an enum of pixel formats, an enum of
 * sample formats, and an interface for reading and setting a video codec's settings. The interface
 * members have no bodies. The runtime forwards each call to the COM object by IID and DispId and
 * marshals strings as BSTRs. Enum values cross that boundary as plain integers, so both sides must
 * agree on every number. Disabling warning 1591 silences the missing-XML-comment warnings for
 * these public declarations.
 */
#pragma warning disable 1591

namespace FMMediaFormatsLib
{

    /// <summary>
    /// TypeIdentifierAttribute lets the runtime treat this enum as equivalent to any other type
    /// declared with the same scope GUID and name, so values can pass between assemblies that each
    /// declare it.
    /// </summary>
    [System.Runtime.InteropServices.TypeIdentifierAttribute("8f935bb6-1360-4f01-89be-8d394ca9e36c", "FMMediaFormatsLib.FM_PixelFormat")]
    public enum FM_PixelFormat
    {

        /// <summary>
        /// NONE is -1, outside the 0-to-59 range of the other named formats, so a check for a
        /// negative value separates it from them.
        /// </summary>
        FM_PIX_FMT_NONE = -1,

        /// <summary>
        /// Values run without gaps from 0 to 59. Renumbering or inserting an entry would change
        /// which format the COM side reads for a given integer.
        /// </summary>
        FM_PIX_FMT_YUV420P = 0,

        FM_PIX_FMT_YUYV422 = 1,

        FM_PIX_FMT_RGB24 = 2,

        FM_PIX_FMT_BGR24 = 3,

        FM_PIX_FMT_YUV422P = 4,

        FM_PIX_FMT_YUV444P = 5,

        FM_PIX_FMT_YUV410P = 6,

        FM_PIX_FMT_YUV411P = 7,

        FM_PIX_FMT_GRAY8 = 8,

        FM_PIX_FMT_MONOWHITE = 9,

        FM_PIX_FMT_MONOBLACK = 10,

        FM_PIX_FMT_PAL8 = 11,

        FM_PIX_FMT_YUVJ420P = 12,

        FM_PIX_FMT_YUVJ422P = 13,

        FM_PIX_FMT_YUVJ444P = 14,

        FM_PIX_FMT_XVMC_MPEG2_MC = 15,

        FM_PIX_FMT_XVMC_MPEG2_IDCT = 16,

        FM_PIX_FMT_UYVY422 = 17,

        FM_PIX_FMT_UYYVYY411 = 18,

        FM_PIX_FMT_BGR8 = 19,

        FM_PIX_FMT_BGR4 = 20,

        FM_PIX_FMT_BGR4_BYTE = 21,

        FM_PIX_FMT_RGB8 = 22,

        FM_PIX_FMT_RGB4 = 23,

        FM_PIX_FMT_RGB4_BYTE = 24,

        FM_PIX_FMT_NV12 = 25,

        FM_PIX_FMT_NV21 = 26,

        FM_PIX_FMT_ARGB = 27,

        FM_PIX_FMT_RGBA = 28,

        FM_PIX_FMT_ABGR = 29,

        FM_PIX_FMT_BGRA = 30,

        FM_PIX_FMT_GRAY16BE = 31,

        FM_PIX_FMT_GRAY16LE = 32,

        FM_PIX_FMT_YUV440P = 33,

        FM_PIX_FMT_YUVJ440P = 34,

        FM_PIX_FMT_YUVA420P = 35,

        FM_PIX_FMT_VDPAU_H264 = 36,

        FM_PIX_FMT_VDPAU_MPEG1 = 37,

        FM_PIX_FMT_VDPAU_MPEG2 = 38,

        FM_PIX_FMT_VDPAU_WMV3 = 39,

        FM_PIX_FMT_VDPAU_VC1 = 40,

        FM_PIX_FMT_RGB48BE = 41,

        FM_PIX_FMT_RGB48LE = 42,

        FM_PIX_FMT_RGB565BE = 43,

        FM_PIX_FMT_RGB565LE = 44,

        FM_PIX_FMT_RGB555BE = 45,

        FM_PIX_FMT_RGB555LE = 46,

        FM_PIX_FMT_BGR565BE = 47,

        FM_PIX_FMT_BGR565LE = 48,

        FM_PIX_FMT_BGR555BE = 49,

        FM_PIX_FMT_BGR555LE = 50,

        FM_PIX_FMT_VAAPI_MOCO = 51,

        FM_PIX_FMT_VAAPI_IDCT = 52,

        FM_PIX_FMT_VAAPI_VLD = 53,

        FM_PIX_FMT_YUV420PLE = 54,

        FM_PIX_FMT_YUV420PBE = 55,

        FM_PIX_FMT_YUV422PLE = 56,

        FM_PIX_FMT_YUV422PBE = 57,

        FM_PIX_FMT_YUV444PLE = 58,

        FM_PIX_FMT_YUV444PBE = 59,

        /// <summary>
        /// NB equals the number of entries from 0 to 59, so it works as an exclusive upper bound.
        /// For example, a loop from 0 to NB - 1 visits all 60.
        /// </summary>
        FM_PIX_FMT_NB = 60,
    }

    /// <summary>
    /// Carries the same type-equivalence marking as the pixel format enum, under the same scope
    /// GUID.
    /// </summary>
    [System.Runtime.InteropServices.TypeIdentifierAttribute("8f935bb6-1360-4f01-89be-8d394ca9e36c", "FMMediaFormatsLib.FM_SampleFormat")]
    public enum FM_SampleFormat
    {

        /// <summary>
        /// Follows the same layout as the pixel formats: -1 for none, 0 to 4 for the named sample
        /// formats, and NB = 5 as their count.
        /// </summary>
        FM_SAMPLE_FMT_NONE = -1,

        FM_SAMPLE_FMT_U8 = 0,

        FM_SAMPLE_FMT_S16 = 1,

        FM_SAMPLE_FMT_S32 = 2,

        FM_SAMPLE_FMT_FLT = 3,

        FM_SAMPLE_FMT_DBL = 4,

        FM_SAMPLE_FMT_NB = 5,
    }

    /// <summary>
    /// ComImport with this GUID makes the runtime treat the interface as a COM interface with that
    /// IID. Casting a COM object to it queries the object for that IID and throws
    /// InvalidCastException if the object does not support it.
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("84572DBF-EB05-45FD-8206-444A749D7B71")]
    [System.Runtime.InteropServices.TypeIdentifierAttribute()]
    public interface IFormatCodecVideo : IFormatCodecBase
    {

        /// <summary>
        /// Members of a ComImport interface are laid out in declaration order, so reordering them
        /// would shift later calls to the wrong slot. Late-bound callers find members by DispId, so
        /// these numbers must match the ones the COM type publishes.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(100)]
        string CodecBSTR
        {
            // InternalCall means the runtime supplies the accessor, not managed code. The BStr
            // return marshalling turns the COM string into a .NET string.
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            [System.Runtime.InteropServices.DispIdAttribute(100)]
            get;

            // The setter's string goes out as a BSTR. The In attribute marks it as passed only
            // into the COM object.
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.DispIdAttribute(100)]
            [param: System.Runtime.InteropServices.InAttribute()]
            [param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            set;
        }

        [System.Runtime.InteropServices.DispIdAttribute(103)]
        int Bitrate
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.DispIdAttribute(103)]
            get;

            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.DispIdAttribute(103)]
            [param: System.Runtime.InteropServices.InAttribute()]
            set;
        }

        /// <summary>
        /// IndexerName exposes this indexer to COM as a property named CodecOptions that takes an
        /// integer index, while C# callers still write codec[i].
        /// </summary>
        [System.Runtime.CompilerServices.IndexerNameAttribute("CodecOptions")]
        [System.Runtime.InteropServices.DispIdAttribute(104)]
        string this[[System.Runtime.InteropServices.InAttribute()] int iIndex]
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            [System.Runtime.InteropServices.DispIdAttribute(104)]
            get;

            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.DispIdAttribute(104)]
            [param: System.Runtime.InteropServices.InAttribute()]
            [param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            set;
        }

        /// <summary>
        /// Width, Height, FrameRate, AspectX and AspectY have only getters here, so through this
        /// interface they can be read but not assigned.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(200)]
        int Width
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.DispIdAttribute(200)]
            get;
        }

        [System.Runtime.InteropServices.DispIdAttribute(201)]
        int Height
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.DispIdAttribute(201)]
            get;
        }

        [System.Runtime.InteropServices.DispIdAttribute(202)]
        double FrameRate
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.DispIdAttribute(202)]
            get;
        }

        [System.Runtime.InteropServices.DispIdAttribute(204)]
        int AspectX
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.DispIdAttribute(204)]
            get;
        }

        [System.Runtime.InteropServices.DispIdAttribute(205)]
        int AspectY
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.DispIdAttribute(205)]
            get;
        }

        /// <summary>
        /// The enum crosses the boundary as its integer value; for example, FM_PIX_FMT_RGB24
        /// arrives as 2.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(206)]
        FM_PixelFormat PixelFormat
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.DispIdAttribute(206)]
            get;

            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.DispIdAttribute(206)]
            [param: System.Runtime.InteropServices.InAttribute()]
            set;
        }

        /// <summary>
        /// TimeBaseNum and TimeBaseDen are separate properties, so a caller changing both makes two
        /// separate COM calls.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(207)]
        int TimeBaseNum
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.DispIdAttribute(207)]
            get;

            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.DispIdAttribute(207)]
            [param: System.Runtime.InteropServices.InAttribute()]
            set;
        }

        [System.Runtime.InteropServices.DispIdAttribute(208)]
        int TimeBaseDen
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.DispIdAttribute(208)]
            get;

            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.DispIdAttribute(208)]
            [param: System.Runtime.InteropServices.InAttribute()]
            set;
        }

        /// <summary>
        /// Takes a width, a height and a sample-aspect pair in one call. How these affect the
        /// read-only size and aspect properties is decided on the COM side.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(221)]
        void InitBySampleAspect([System.Runtime.InteropServices.InAttribute()] int newWidth, [System.Runtime.InteropServices.InAttribute()] int newHeight, [System.Runtime.InteropServices.InAttribute()] int newSampleAspectX, [System.Runtime.InteropServices.InAttribute()] int newSampleAspectY);

        /// <summary>
        /// PassCount is an int read and written through DispId 230, and no range is enforced by
        /// this declaration.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(230)]
        int PassCount
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.DispIdAttribute(230)]
            get;

            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.DispIdAttribute(230)]
            [param: System.Runtime.InteropServices.InAttribute()]
            set;
        }
    }
}
