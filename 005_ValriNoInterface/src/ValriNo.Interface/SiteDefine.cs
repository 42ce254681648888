namespace AlvaLin
{
    public enum QualityID
    {
        UNKNOWN = 0,

        H263_MP3_FLV = 1,
        H264_AAC_FLV_SD = 2,
        H264_AAC_FLV_HD = 3,

        H264_AAC_MP4_SD = 4,
        H264_AAC_MP4_HD = 5,
        H264_AAC_MP4_HD2 = 6,
        H264_AAC_MP4_4K = 7,

        H263_AMR_3GP_LQ = 8,
        MPEG4_AAC_3GP_SQ = 9,
        MPEG4_AAC_3GP_HQ = 10,

        VP6F_MP3_FLV = 11,
    }

    public enum SiteID
    {
        UNKNOWN = 0,

        YOUTUBE_COM,
        MEGAVIDEO_COM,
        BREAK_COM,
        METACAFE_COM,
        LIVELEAK_COM,
        DAILYMOTION_COM,
        VEOH_COM,
        VIMEO_COM,
        FACEBOOK_COM,

        YOUPORN_COM,
        PORNHUB_COM,
        YOUJIZZ_COM,
        JIZZHUT_COM,
        XVIDEOS_COM,
        MEGAPORN_COM,
        XNXX_COM,
        XHAMSTER_COM,
        TUBE8_COM,
        PORNOTUBE_COM,
        PHOTOBUCKET_COM,
        REDTUBE_COM,

        STUPID_VIDEOS_COM,
        NICOVIDEO_JP,

        MYVIDEO,
        GOOGLE_VIDEO,
        HULU,

        RTL_NOW,
        COMEDY_CENTRAL,
        SOUTH_PARK,
        DAILY_SHOW,

        VH1,
        MTV,
        MTVNETWORKSERVICE,
        VEVO,

        VKONTAKTE,
        RUTUBE,
        VKCOM,
        VIDEOMAIL,
        VIDEOYANDEX,

        MOVIECLIPS,

        HOWCAST,
    }
}
