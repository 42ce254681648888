using System;

namespace ValriNo
{
    public static class HexOperations
    {
        /// <summary>
        /// '+' becomes a space first, so "a+b%20c" gives "a b c"; null returns false with str
        /// untouched.
        /// </summary>
        public static bool fromUTF8toString(string hexCode, ref string str)
        {
            if (hexCode == null)
            {
                return false;
            }
            try
            {
                str = hexCode.Replace('+', ' ');
                str = Uri.UnescapeDataString(str);
            }
            catch
            {
                return false;
            }
            return true;
        }
        public static string FromFacebookString(string str)
        {
            // Replace() operations only parse UCS2 Code but there are 
            // some codes that one character is denoted as 2 or 4 twos
            // characters(surroage characters). Therefore UnescapeDataString()
            // does not work properly if we just use Replace() only stand alone.
            string convertedStr = str.Replace(@"\u00", "%"); 
            convertedStr = Uri.UnescapeDataString(convertedStr);
            // A second pass decodes escapes the first pass produced, e.g. "%2541" gives "%41",
            // then "A".
            convertedStr = Uri.UnescapeDataString(convertedStr);
            return convertedStr;
        }
    }
}
