using System.Globalization;

namespace Extensions
{
    public static class DoubleExtensions
    {
        /// <summary>
        /// dec = 3 gives "0.000" and dec = 0 gives "0"; the separator is always a point.
        /// </summary>
        public static string ToS(this double num, int dec = 3)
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
