using System;
using System.Globalization;

namespace LANNOTRA
{
    public class Utility
    {
        /// <summary>
        /// float to text with intLen integer and decLen decimal digits: Float2Str(2.4f, 1, 1) is "2.4"
        /// </summary>
        public static string Float2Str(float val, int intLen, int decLen)
        {
            return val.ToString(new String('0', intLen) + "." + new String('0', decLen), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// text to float, "2.4" in any culture
        /// </summary>
        public static float Str2Float(string str)
        {
            return float.Parse(str, CultureInfo.InvariantCulture);
        }
    }
}
