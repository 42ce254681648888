using System.Linq;

namespace AlvaLin
{
    /// <summary>
    /// Sample format codes. NONE is -1, so the rest count up from 0: U8=0, S16=1, S32=2, FLT=3,
    /// DBL=4. Bytes per sample are 1, 2, 4, 4 and 8. One second of stereo S16 at 44100 Hz is
    /// 44100*2*2 = 176400 bytes.
    /// </summary>
    public enum SampleFormat
    {
        FM_SAMPLE_FMT_NONE = -1,
        FM_SAMPLE_FMT_U8,              ///< unsigned 8 bits
        FM_SAMPLE_FMT_S16,             ///< signed 16 bits
        FM_SAMPLE_FMT_S32,             ///< signed 32 bits
        FM_SAMPLE_FMT_FLT,             ///< float
        FM_SAMPLE_FMT_DBL,             ///< double

        /// <summary>
        /// Takes the next position, so it equals the count of real formats, 5.
        /// </summary>
        FM_SAMPLE_FMT_NB,             ///< Number of sample formats. DO NOT USE if linking dynamically

        /// <summary>
        /// Aliases share the values of the members above. DBL has no alias. With two names on one
        /// value, ToString may return either name.
        /// </summary>
        Unknow = FM_SAMPLE_FMT_NONE,
        U8 = FM_SAMPLE_FMT_U8,
        S16 = FM_SAMPLE_FMT_S16,
        S32 = FM_SAMPLE_FMT_S32,
        Flt = FM_SAMPLE_FMT_FLT,
    };

    /// <summary>
    /// Pixel format codes. NONE is -1, then members count up from 0 by position, so inserting or
    /// reordering shifts every later value and breaks matching codes.
    /// </summary>
    public enum PixelFormat
    {
        FM_PIX_FMT_NONE = -1,
        /// <summary>
        /// At 12bpp a 1920x1080 frame takes 1920*1080*12/8 = 3110400 bytes.
        /// </summary>
        FM_PIX_FMT_YUV420P,   ///< planar YUV 4:2:0, 12bpp, (1 Cr & Cb sample per 2x2 Y samples)
        FM_PIX_FMT_YUYV422,   ///< packed YUV 4:2:2, 16bpp, Y0 Cb Y1 Cr
        /// <summary>
        /// Three bytes per pixel, so a 1920x1080 frame takes 6220800 bytes.
        /// </summary>
        FM_PIX_FMT_RGB24,     ///< packed RGB 8:8:8, 24bpp, RGBRGB...
        FM_PIX_FMT_BGR24,     ///< packed RGB 8:8:8, 24bpp, BGRBGR...
        FM_PIX_FMT_YUV422P,   ///< planar YUV 4:2:2, 16bpp, (1 Cr & Cb sample per 2x1 Y samples)
        FM_PIX_FMT_YUV444P,   ///< planar YUV 4:4:4, 24bpp, (1 Cr & Cb sample per 1x1 Y samples)
        FM_PIX_FMT_YUV410P,   ///< planar YUV 4:1:0,  9bpp, (1 Cr & Cb sample per 4x4 Y samples)
        FM_PIX_FMT_YUV411P,   ///< planar YUV 4:1:1, 12bpp, (1 Cr & Cb sample per 4x1 Y samples)
        FM_PIX_FMT_GRAY8,     ///<        Y        ,  8bpp
        FM_PIX_FMT_MONOWHITE, ///<        Y        ,  1bpp, 1 is white
        FM_PIX_FMT_MONOBLACK, ///<        Y        ,  1bpp, 0 is white
        FM_PIX_FMT_PAL8,      ///< 8 bit with PIX_FMT_RGBA palette
        FM_PIX_FMT_YUVJ420P,  ///< planar YUV 4:2:0, 12bpp, full scale (jpeg)
        FM_PIX_FMT_YUVJ422P,  ///< planar YUV 4:2:2, 16bpp, full scale (jpeg)
        FM_PIX_FMT_YUVJ444P,  ///< planar YUV 4:4:4, 24bpp, full scale (jpeg)
        FM_PIX_FMT_XVMC_MPEG2_MC,///< XVideo Motion Acceleration via common packet passing
        FM_PIX_FMT_XVMC_MPEG2_IDCT,
        FM_PIX_FMT_UYVY422,   ///< packed YUV 4:2:2, 16bpp, Cb Y0 Cr Y1
        FM_PIX_FMT_UYYVYY411, ///< packed YUV 4:1:1, 12bpp, Cb Y0 Y1 Cr Y2 Y3
        FM_PIX_FMT_BGR8,      ///< packed RGB 3:3:2,  8bpp, (msb)2B 3G 3R(lsb)
        FM_PIX_FMT_BGR4,      ///< packed RGB 1:2:1,  4bpp, (msb)1B 2G 1R(lsb)
        FM_PIX_FMT_BGR4_BYTE, ///< packed RGB 1:2:1,  8bpp, (msb)1B 2G 1R(lsb)
        FM_PIX_FMT_RGB8,      ///< packed RGB 3:3:2,  8bpp, (msb)2R 3G 3B(lsb)
        FM_PIX_FMT_RGB4,      ///< packed RGB 1:2:1,  4bpp, (msb)1R 2G 1B(lsb)
        FM_PIX_FMT_RGB4_BYTE, ///< packed RGB 1:2:1,  8bpp, (msb)1R 2G 1B(lsb)
        /// <summary>
        /// Same 12bpp size as YUV420P, with the chroma in one interleaved plane.
        /// </summary>
        FM_PIX_FMT_NV12,      ///< planar YUV 4:2:0, 12bpp, 1 plane for Y and 1 plane for the UV components, which are interleaved (first byte U and the following byte V)
        FM_PIX_FMT_NV21,      ///< as above, but U and V bytes are swapped

        /// <summary>
        /// Four bytes per pixel. These four differ only in channel order.
        /// </summary>
        FM_PIX_FMT_ARGB,      ///< packed ARGB 8:8:8:8, 32bpp, ARGBARGB...
        FM_PIX_FMT_RGBA,      ///< packed RGBA 8:8:8:8, 32bpp, RGBARGBA...
        FM_PIX_FMT_ABGR,      ///< packed ABGR 8:8:8:8, 32bpp, ABGRABGR...
        FM_PIX_FMT_BGRA,      ///< packed BGRA 8:8:8:8, 32bpp, BGRABGRA...

        /// <summary>
        /// Two bytes per pixel. BE and LE differ only in byte order.
        /// </summary>
        FM_PIX_FMT_GRAY16BE,  ///<        Y        , 16bpp, big-endian
        FM_PIX_FMT_GRAY16LE,  ///<        Y        , 16bpp, little-endian
        FM_PIX_FMT_YUV440P,   ///< planar YUV 4:4:0 (1 Cr & Cb sample per 1x2 Y samples)
        FM_PIX_FMT_YUVJ440P,  ///< planar YUV 4:4:0 full scale (jpeg)
        FM_PIX_FMT_YUVA420P,  ///< planar YUV 4:2:0, 20bpp, (1 Cr & Cb sample per 2x2 Y & A samples)
        FM_PIX_FMT_VDPAU_H264,///< H.264 HW decoding with VDPAU, data[0] contains a vdpau_render_state struct which contains the bitstream of the slices as well as various fields extracted from headers
        FM_PIX_FMT_VDPAU_MPEG1,///< MPEG-1 HW decoding with VDPAU, data[0] contains a vdpau_render_state struct which contains the bitstream of the slices as well as various fields extracted from headers
        FM_PIX_FMT_VDPAU_MPEG2,///< MPEG-2 HW decoding with VDPAU, data[0] contains a vdpau_render_state struct which contains the bitstream of the slices as well as various fields extracted from headers
        FM_PIX_FMT_VDPAU_WMV3,///< WMV3 HW decoding with VDPAU, data[0] contains a vdpau_render_state struct which contains the bitstream of the slices as well as various fields extracted from headers
        FM_PIX_FMT_VDPAU_VC1, ///< VC-1 HW decoding with VDPAU, data[0] contains a vdpau_render_state struct which contains the bitstream of the slices as well as various fields extracted from headers
        
        /// <summary>
        /// Six bytes per pixel, two per component.
        /// </summary>
        FM_PIX_FMT_RGB48BE,   ///< packed RGB 16:16:16, 48bpp, 16R, 16G, 16B, the 2-byte value for each R/G/B component is stored as big-endian
        FM_PIX_FMT_RGB48LE,   ///< packed RGB 16:16:16, 48bpp, 16R, 16G, 16B, the 2-byte value for each R/G/B component is stored as little-endian
        
        /// <summary>
        /// 5 + 6 + 5 = 16 bits, so two bytes per pixel.
        /// </summary>
        FM_PIX_FMT_RGB565BE, ///< packed RGB 5:6:5, 16bpp, (msb)   5R 6G 5B(lsb), big-endian
        FM_PIX_FMT_RGB565LE, ///< packed RGB 5:6:5, 16bpp, (msb)   5R 6G 5B(lsb), little-endian
        /// <summary>
        /// 1 + 5 + 5 + 5 = 16 bits. The top bit carries no color.
        /// </summary>
        FM_PIX_FMT_RGB555BE, ///< packed RGB 5:5:5, 16bpp, (msb)1X 5R 5G 5B(lsb), big-endian   , X=unused/undefined
        FM_PIX_FMT_RGB555LE, ///< packed RGB 5:5:5, 16bpp, (msb)1X 5R 5G 5B(lsb), little-endian, X=unused/undefined
        
        FM_PIX_FMT_BGR565BE, ///< packed BGR 5:6:5, 16bpp, (msb)   5B 6G 5R(lsb), big-endian
        FM_PIX_FMT_BGR565LE, ///< packed BGR 5:6:5, 16bpp, (msb)   5B 6G 5R(lsb), little-endian
        FM_PIX_FMT_BGR555BE, ///< packed BGR 5:5:5, 16bpp, (msb)1X 5B 5G 5R(lsb), big-endian   , X=unused/undefined
        FM_PIX_FMT_BGR555LE, ///< packed BGR 5:5:5, 16bpp, (msb)1X 5B 5G 5R(lsb), little-endian, X=unused/undefined

        FM_PIX_FMT_VAAPI_MOCO, ///< HW acceleration through VA API at motion compensation entry-point, Picture.data[3] contains a vaapi_render_state struct which contains macroblocks as well as various fields extracted from headers
        FM_PIX_FMT_VAAPI_IDCT, ///< HW acceleration through VA API at IDCT entry-point, Picture.data[3] contains a vaapi_render_state struct which contains fields extracted from headers
        FM_PIX_FMT_VAAPI_VLD,  ///< HW decoding through VA API, Picture.data[3] contains a vaapi_render_state struct which contains the bitstream of the slices as well as various fields extracted from headers

        /// <summary>
        /// Same layout as YUV420P, with the byte order stated explicitly.
        /// </summary>
        FM_PIX_FMT_YUV420PLE,  ///< planar YUV 4:2:0, 12bpp, (1 Cr & Cb sample per 2x2 Y samples), little-endian
        FM_PIX_FMT_YUV420PBE,  ///< planar YUV 4:2:0, 12bpp, (1 Cr & Cb sample per 2x2 Y samples), big-endian
        FM_PIX_FMT_YUV422PLE,  ///< planar YUV 4:2:2, 16bpp, (1 Cr & Cb sample per 2x1 Y samples), little-endian
        FM_PIX_FMT_YUV422PBE,  ///< planar YUV 4:2:2, 16bpp, (1 Cr & Cb sample per 2x1 Y samples), big-endian
        FM_PIX_FMT_YUV444PLE,  ///< planar YUV 4:4:4, 24bpp, (1 Cr & Cb sample per 1x1 Y samples), little-endian
        FM_PIX_FMT_YUV444PBE,  ///< planar YUV 4:4:4, 24bpp, (1 Cr & Cb sample per 1x1 Y samples), big-endian
        /// <summary>
        /// Equals the number of members from YUV420P up to it, which is 60 as listed.
        /// </summary>
        FM_PIX_FMT_NB          ///< number of pixel formats, DO NOT USE THIS if you want to link with shared libav* because the number of formats might differ between versions
    };
}
