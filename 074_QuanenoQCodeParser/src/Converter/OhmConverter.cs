/*
 * Parses a resistance string with one regular expression and scales it to whole ohms.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Quaneno.QCode.Parser.Converter
{
    /// <summary>
    /// Reads a resistance such as "100K", "1M", "4.7KOhm" or "330". A number with no unit is in ohm.
    /// </summary>
    public static class OhmConverter
    {
        /// <summary>
        /// Letters match without regard to case, so m and M both mean mega, and the ohm word or
        /// symbol is optional.
        /// </summary>
        static readonly Regex OhmRegex = new Regex(@"^\s*(?<value>[0-9]+(\.[0-9]+)?)\s*(?<unit>k|m)?\s*(ohm|Ω)?\s*$", RegexOptions.IgnoreCase);

        public static bool TryToParse(string text, out int ohm)
        {
            // ohm is left at -1 whenever false is returned.
            ohm = -1;
            if (text == null)
            {
                return false;
            }
            var m = OhmRegex.Match(text);
            if (!m.Success)
            {
                return false;
            }
            var value = double.Parse(m.Groups["value"].Value, CultureInfo.InvariantCulture);
            switch (m.Groups["unit"].Value.ToLowerInvariant())
            {
                case "k":
                    value *= 1000.0;
                    break;
                case "m":
                    value *= 1000000.0;
                    break;
            }
            // Rounds to the nearest ohm, so "4.7K" gives 4700.0 and then 4700.
            ohm = (int)Math.Round(value);
            return true;
        }
    }
}
