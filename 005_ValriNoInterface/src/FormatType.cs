namespace AlvaLin
{
    /// <summary>
    /// Media format list.
    /// </summary>
    public class FormatType
    {
        /// <summary>
        /// FLV.
        /// </summary>
        public const int FLV = 0x01;

        /// <summary>
        /// MP4
        /// </summary>
        public const int MP4 = 0x02;

        public const int FT_FLVVideo = FLV;

        public const int FT_MP4Video = MP4;

        /// <summary>
        /// Mobile 3gp
        /// </summary>
        public const int GP3 = 0x03;

        /// <summary>
        /// Audio aac
        /// </summary>
        public const int AAC = 0x04;

        /// <summary>
        /// Mpg2
        /// </summary>
        public const int MPG = 0x05;


        public static implicit operator FormatType(int type)
        {
            FormatType result = new FormatType();
            result.m_format = type;
            return result;
        }

        /// <summary>
        /// Caststs format type to int
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static implicit operator int(FormatType type)
        {
            return type.m_format;
        }

        //* Returned string can be used as output file extension. 
        public override string ToString()
        {
            string extension = null;
            switch (m_format)
            {
                case FLV:
                    extension = "flv";
                    break;
                case MP4:
                    extension = "mp4";
                    break;
                case GP3:
                    extension = "3gp";
                    break;
                case AAC:
                    extension = "aac";
                    break;
                case MPG:
                    extension = "mpg";
                    break;
            }

            return extension;
        }

        //* format */
        private int m_format;
    }

}
