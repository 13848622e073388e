/*
 * Turns voltage text into a VoltageMode by comparing its number with each member's Description
 * attribute. The text must be a plain decimal with an optional trailing V. The first member whose
 * description, with its V removed, parses to within 0.001 of that number is returned. Members
 * without a description are skipped.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Text.RegularExpressions;
using Quaneno.QCode.Core;

namespace Quaneno.QCode.Parser.Converter
{
    /// <summary>
    /// Reads a voltage such as "3.3V", "2.5 V" or "3V" into the VoltageMode with that description.
    /// </summary>
    public static class VoltageConverter
    {
        /// <summary>
        /// Digits with at most one fractional part, then an optional V in either case, with blanks
        /// allowed around both; there is no sign or exponent, so "-3V" and "1e1" are rejected.
        /// </summary>
        static readonly Regex VoltRegex = new Regex(@"^\s*(?<value>[0-9]+(\.[0-9]+)?)\s*V?\s*$", RegexOptions.IgnoreCase);

        public static bool TryParse(string text, out VoltageMode mode)
        {
            // Every false return leaves mode at None.
            mode = VoltageMode.None;
            if (text == null)
            {
                return false;
            }
            var m = VoltRegex.Match(text);
            if (!m.Success)
            {
                return false;
            }
            // The invariant culture keeps '.' as the decimal point whatever the user's locale, so
            // "3.3" is read as 3.3 everywhere.
            var volt = double.Parse(m.Groups["value"].Value, CultureInfo.InvariantCulture);
            foreach (VoltageMode item in Enum.GetValues(typeof(VoltageMode)))
            {
                var field = typeof(VoltageMode).GetField(item.ToString());
                var attr = (DescriptionAttribute)Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute));
                if (attr == null)
                {
                    continue;
                }
                double described;
                // Example: the description "3.3V" trims to "3.3", and that equals the text " 3.30
                // v " within the 0.001 tolerance.
                if (double.TryParse(attr.Description.TrimEnd('V', 'v'), NumberStyles.Float, CultureInfo.InvariantCulture, out described)
                    && Math.Abs(described - volt) < 0.001)
                {
                    mode = item;
                    return true;
                }
            }
            return false;
        }
    }
}
