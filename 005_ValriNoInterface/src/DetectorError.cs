using System.Collections.Generic;

namespace AlvaLin
{
    /// <summary>
    /// List of the possible matadata detecting errors
    /// </summary>
    public class DetectorError
    {
        ///<summary>
        ///The namespace constant for error code
        ///</summary>
        public const uint Namespace = 0x00000020;

        public uint m_error;

        /// <summary>
        /// Casts standart uint to the Error code constructor
        /// </summary>
        /// <param name="code">The uint error code.</param>       
        public static implicit operator DetectorError(uint code)
        {
            DetectorError result = new DetectorError();
            result.m_error = code;
            return result;
        }
    }
}
