using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Quaneno.QCode.Parser.Converter
{
    /// <summary>
    /// Reads a frequency such as "38KHz", "4MHz" or "8000Hz". A number with no unit is in Hz.
    /// </summary>
    public static class FreqConverter
    {
        static readonly Regex FreqRegex = new Regex(@"^\s*(?<value>[0-9]+(\.[0-9]+)?|\.[0-9]+)\s*(?<unit>hz|khz|mhz|k|m)?\s*$", RegexOptions.IgnoreCase);

        /// <summary>
        /// Gives the frequency in Hz; false when the text is not a frequency.
        /// </summary>
        public static bool Convert(string text, out double hz)
        {
            hz = -1;
            if (text == null)
            {
                return false;
            }
            var m = FreqRegex.Match(text);
            if (!m.Success)
            {
                return false;
            }
            var value = double.Parse(m.Groups["value"].Value, CultureInfo.InvariantCulture);
            switch (m.Groups["unit"].Value.ToLowerInvariant())
            {
                case "khz":
                case "k":
                    hz = value * 1000.0;
                    break;
                case "mhz":
                case "m":
                    hz = value * 1000000.0;
                    break;
                default:
                    hz = value;
                    break;
            }
            return true;
        }

        /// <summary>
        /// Gives the frequency in whole Hz; false when the text is not a frequency.
        /// </summary>
        public static bool ConvertToINT(string text, out int hz)
        {
            double value;
            if (Convert(text, out value))
            {
                hz = (int)Math.Round(value);
                return true;
            }
            hz = -1;
            return false;
        }
    }
}
