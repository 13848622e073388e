using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Quaneno.QCode.Parser.Converter
{
    /// <summary>
    /// Reads a memory size such as "4KB", "512B", "2K" or "1MB" and gives it in bytes. A number
    /// with no unit is in bytes.
    /// </summary>
    public static class SizeConverter
    {
        static readonly Regex SizeRegex = new Regex(@"^\s*(?<value>[0-9]+(\.[0-9]+)?)\s*(?<unit>kb|k|mb|m|b)?\s*$", RegexOptions.IgnoreCase);

        public static bool TryToParse(string text, out int bytes)
        {
            bytes = -1;
            if (text == null)
            {
                return false;
            }
            var m = SizeRegex.Match(text);
            if (!m.Success)
            {
                return false;
            }
            var value = double.Parse(m.Groups["value"].Value, CultureInfo.InvariantCulture);
            switch (m.Groups["unit"].Value.ToLowerInvariant())
            {
                case "kb":
                case "k":
                    value *= 1024.0;
                    break;
                case "mb":
                case "m":
                    value *= 1024.0 * 1024.0;
                    break;
            }
            bytes = (int)Math.Round(value);
            return true;
        }
    }
}
