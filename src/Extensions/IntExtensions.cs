/*
 * Formats an integer with a fixed count of decimals and a point separator, so 7 with dec 3 gives
 * "7.000" and dec 0 gives "7".
 */
using System.Globalization;

namespace Extensions
{
    public static class IntExtensions
    {
        public static string ToS(this int num, int dec = 3)
        {
            string formatPattern = "0";
            for (int i = 0; i < dec; i++)
            {
                if (i == 0) formatPattern += ".";
                formatPattern += "0";
            }

            return num.ToString(formatPattern, CultureInfo.InvariantCulture);
        }
    }
}
