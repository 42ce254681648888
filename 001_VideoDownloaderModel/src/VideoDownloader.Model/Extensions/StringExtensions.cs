using System;

namespace VideoDownloader.Model.Extensions
{
    /// <summary>
    /// Contains extension methods for <see cref="System.String"/> class
    /// </summary>
    public static class StringExtensions
    {
        /// <summary>
        /// Converts <see cref="System.String"/> to <see cref="System.Enum"/> type value 
        /// </summary>
        /// <typeparam name="T">Specifies <see cref="System.Enum"/> type</typeparam>
        /// <param name="valueToParse">The string value which will be parsed into <see cref="System.Enum"/> type value </param>
        public static T ToEnum<T>(this String valueToParse) where T : struct
        {
            T resultValue;
            Enum.TryParse(valueToParse, out resultValue);
            return resultValue;
        }
    }
}
