using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Quaneno.QCode.Parser.Converter
{
    /// <summary>
    /// Reads a time written in the script, such as "16ms", "250us", "1.5s" or "2min". A number
    /// with no unit is taken as milliseconds.
    /// </summary>
    public static class TimeConverter
    {
        static readonly Regex TimeRegex = new Regex(@"^\s*(?<value>[0-9]+(\.[0-9]+)?|\.[0-9]+)\s*(?<unit>us|ms|s|sec|min|m)?\s*$", RegexOptions.IgnoreCase);

        /// <summary>
        /// Gives the time in milliseconds; false when the text is not a time.
        /// </summary>
        public static bool ConvertToMS(string text, out float ms)
        {
            double value;
            if (TryConvert(text, 1000.0, out value))
            {
                ms = (float)value;
                return true;
            }
            ms = -1;
            return false;
        }

        /// <summary>
        /// Gives the time in whole milliseconds; throws FormatException when the text is not a
        /// time.
        /// </summary>
        public static int ConvertToMS(string text)
        {
            float ms;
            if (!ConvertToMS(text, out ms))
            {
                throw new FormatException(text);
            }
            return (int)Math.Round(ms);
        }

        /// <summary>
        /// Gives the time in whole microseconds; false when the text is not a time.
        /// </summary>
        public static bool TryConvertToUS(string text, out int us)
        {
            double value;
            if (TryConvert(text, 1000000.0, out value))
            {
                us = (int)Math.Round(value);
                return true;
            }
            us = -1;
            return false;
        }

        /// <summary>
        /// Gives the time in whole microseconds; throws FormatException when the text is not a time.
        /// </summary>
        public static int ConvertToUS(string text)
        {
            int us;
            if (!TryConvertToUS(text, out us))
            {
                throw new FormatException(text);
            }
            return us;
        }

        /// <summary>
        /// Converts to the unit that has unitsPerSecond parts in a second.
        /// </summary>
        static bool TryConvert(string text, double unitsPerSecond, out double result)
        {
            result = -1;
            if (text == null)
            {
                return false;
            }
            var m = TimeRegex.Match(text);
            if (!m.Success)
            {
                return false;
            }
            var value = double.Parse(m.Groups["value"].Value, CultureInfo.InvariantCulture);
            double seconds;
            switch (m.Groups["unit"].Value.ToLowerInvariant())
            {
                case "us":
                    seconds = value / 1000000.0;
                    break;
                case "s":
                case "sec":
                    seconds = value;
                    break;
                case "min":
                case "m":
                    seconds = value * 60.0;
                    break;
                default:
                    seconds = value / 1000.0;
                    break;
            }
            result = seconds * unitsPerSecond;
            return true;
        }
    }
}
