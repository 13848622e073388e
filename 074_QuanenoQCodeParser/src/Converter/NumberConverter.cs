/*
 * Parses integer text by checking forms in order: a 0x prefix, then a trailing h, then a 0b
 * prefix, and plain decimal last.
 */
using System.Globalization;

namespace Quaneno.QCode.Parser.Converter
{
    /// <summary>
    /// Reads an integer written in decimal, in hex ("0x1F" or "1Fh") or in binary ("0b101").
    /// </summary>
    public static class NumberConverter
    {
        public static bool ConvertToINT(string text, out int value)
        {
            value = 0;
            // Null gives false, with value set to 0.
            if (text == null)
            {
                return false;
            }
            var s = text.Trim();
            if (s.StartsWith("0x") || s.StartsWith("0X"))
            {
                return int.TryParse(s.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out value);
            }
            // Requiring a length above 1 keeps a lone "h" out of this branch; "1Fh" parses "1F" as
            // 31.
            if (s.Length > 1 && (s.EndsWith("h") || s.EndsWith("H")))
            {
                return int.TryParse(s.Substring(0, s.Length - 1), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out value);
            }
            // Binary is built one digit at a time, so "0b101" gives 1, then 2, then 5. A bare "0b"
            // falls through to decimal and fails.
            if (s.Length > 2 && (s.StartsWith("0b") || s.StartsWith("0B")))
            {
                value = 0;
                foreach (var c in s.Substring(2))
                {
                    if (c != '0' && c != '1')
                    {
                        return false;
                    }
                    value = value * 2 + (c - '0');
                }
                return true;
            }
            return int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
        }
    }
}
