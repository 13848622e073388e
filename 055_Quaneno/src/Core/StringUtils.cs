/*
 * Parses numbers from text in the fixed culture SystemInfo.ENGLISH_CULTUREINFO, adding notations
 * beyond plain decimal: 0x hexadecimal, b' binary, and k or M suffixes scaled by a unit that
 * defaults to 1024. The integer methods try hexadecimal, then binary, then suffix, then plain
 * parsing. The first pattern that matches anywhere in the text decides the result. The Try forms
 * turn any exception into false with a zero result, while the Parse forms let FormatException,
 * OverflowException or ArgumentNullException reach the caller.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Quaneno.Windows;
namespace Quaneno.Core
{
    /// <summary>
    ///     Utility class to handle string value.
    /// </summary>
    public static class StringUtils
    {
        /// <summary>
        /// Matches anywhere in the text, with an optional '-' before 0x or 0X. The capture takes
        /// any letter, so "0x1G" captures "1G" and the hex parse then fails.
        /// </summary>
        private static readonly Regex hexRegex = new Regex(@"-?0[xX]([0-9a-zA-Z]+)");
        /// <summary>
        /// Needs b' or B' followed by binary digits, again anywhere in the text; "b'0110" captures
        /// 0110.
        /// </summary>
        private static readonly Regex binRegex = new Regex("[Bb]'([01]+)");

        /// <summary>
        /// Pairs each suffix with the power of the unit it applies: k or K raises to 1, and M or m
        /// to 2. With the default unit 1024, "3k" gives 3072 and "2M" gives 2097152; the k entry
        /// comes first and wins if both match.
        /// </summary>
        private static readonly List<System.Tuple<Regex, byte>> INTEGER_REGEX_COLLECTION = new List<System.Tuple<Regex, byte>>
        {
            System.Tuple.Create<Regex, byte>(new Regex(@"(?<VALUE>\d+)[kK]"), 1),
            System.Tuple.Create<Regex, byte>(new Regex(@"(?<VALUE>\d+)[Mm]"), 2),
        };
        /// <summary>
        /// The same suffixes for decimals. VALUE takes forms such as 1.5, 2. or .5, so with unit
        /// 1024 "1.5k" gives 1536 and ".5M" gives 524288.
        /// </summary>
        private static readonly List<System.Tuple<Regex, byte>> DOUBLE_REGEX_COLLECTION = new List<System.Tuple<Regex, byte>>
        {
            System.Tuple.Create<Regex, byte>(new Regex(@"(?<VALUE>((\d+\.?\d*)|(\.\d+)))[kK]"), 1),
            System.Tuple.Create<Regex, byte>(new Regex(@"(?<VALUE>((\d+\.?\d*)|(\.\d+)))[Mm]"), 2),
        };

        /// <summary>
        ///     Tries to parse a text to an integer.
        /// </summary>
        /// <param name="unit">
        ///     When parsing the numbers with K or M,
        ///     set the unit of 1K to this value.
        /// </param>
        public static bool TryParseInteger(string text, out int result, int unit = 1024)
        {
            // Every failure inside this try, including checked overflow and the
            // ArgumentNullException Regex.Match throws for null text, ends in the catch with
            // result 0 and false.
            try
            {
                Match match = hexRegex.Match(text);
                if (match.Success)
                {
                    // The sign comes from the first character of the whole text, not from the
                    // match. So "-0x10" gives -16, while " -0x10", with a leading space, gives 16.
                    if (text.StartsWith("-"))
                    {
                        bool boolResult = int.TryParse(match.Groups[1].Value, NumberStyles.HexNumber, SystemInfo.ENGLISH_CULTUREINFO, out result);
                        // The negation is checked: "-0x80000000" parses to int.MinValue, and
                        // negating that overflows, which the catch turns into false. A failed
                        // parse leaves 0, which negates to 0, and false is still returned.
                        result = checked(0 - result);
                        return boolResult;
                    }
                    else
                    {
                        // HexNumber reads up to eight digits as a two's-complement int:
                        // "0x7FFFFFFF" is int.MaxValue, "0xFFFFFFFF" is -1, and nine digits fail.
                        return int.TryParse(match.Groups[1].Value, NumberStyles.HexNumber, SystemInfo.ENGLISH_CULTUREINFO, out result);
                    }
                }

                match = binRegex.Match(text);
                if (match.Success)
                {
                    string val = match.Groups[1].Value;
                    // Each digit shifts the result left one place, so b'101 builds 1, 2, then 5.
                    // Shifts are not overflow-checked, so digits past 32 push the oldest bits out
                    // instead of failing.
                    result = 0;
                    for (int i = 0; i < val.Length; i++)
                    {
                        result <<= 1;
                        if (val[i] != '0' && val[i] != '1')
                        {
                            result = 0;
                            return false;
                        }
                        if (val[i] == '1')
                        {
                            result |= 1;
                        }
                    }
                    return true;
                }

                // Lazy: each regex runs only when the foreach asks for the next item, and the loop
                // returns on its first element. Matching is unanchored too, so "5kB" gives 5120.
                var match_result_pair = INTEGER_REGEX_COLLECTION
                    .Select(item => System.Tuple.Create(item.Item1.Match(text), item.Item2))
                    .Where(item => item.Item1.Groups["VALUE"].Success);
                foreach (var match_result in match_result_pair)
                {
                    result = 0;
                    int processed_result;
                    if (int.TryParse(match_result.Item1.Groups["VALUE"].Value, NumberStyles.Integer, SystemInfo.ENGLISH_CULTUREINFO, out processed_result))
                    {
                        // (int)Math.Pow gives the multiplier. The checked product turns a result
                        // past int.MaxValue, such as 3000000k (3072000000), into
                        // OverflowException, which is caught as false.
                        result = checked(processed_result * (int)Math.Pow(unit, match_result.Item2));
                        return true;
                    }
                    else
                    {
                        // A suffix match whose digits do not fit an int, such as "99999999999k",
                        // ends parsing here; the plain parse below is not tried.
                        return false;
                    }
                }

                // if none of the above matches, we use the Integer's own parse logic
                return int.TryParse(text, NumberStyles.Integer, SystemInfo.ENGLISH_CULTUREINFO, out result);
            }
            catch
            {
                // we ignore any unexpected exception
                result = 0;
                return false;
            }
        }

        /// <summary>
        /// Parses hexadecimal text with or without a "0x" prefix: "0x1F" and "1F" both give 31.
        /// Throws FormatException when the text is not hexadecimal.
        /// </summary>
        public static int ParseHexNumber(string text)
        {
            // Trims surrounding whitespace first. A 0X prefix also counts, because the check
            // ignores case.
            string digits = text.Trim();
            if (digits.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
            {
                digits = digits.Substring(2);
            }
            // No sign is allowed, and eight digits wrap as above ("FFFFFFFF" gives -1). Nine
            // digits throw OverflowException.
            return int.Parse(digits, NumberStyles.HexNumber, SystemInfo.ENGLISH_CULTUREINFO);
        }

        /// <summary>
        ///     Parses a string as integer. Throws exception if parsing failed.  
        /// </summary>
        /// <param name="text">The text, can be hexadecimal (0x...), binary (b|B'...), kilo(K|k)...</param>
        /// <param name="unit">When kilo input exist, the unit it should treat</param>
        public static int ParseInteger(string text, int unit = 1024)
        {
            // Follows TryParseInteger step by step but lets exceptions through: FormatException
            // and OverflowException from int.Parse and checked arithmetic, and
            // ArgumentNullException for null text.
            Match match = hexRegex.Match(text);
            if (match.Success)
            {
                if (text.StartsWith("-"))
                {
                    // "-0x80000000" parses to int.MinValue, and this checked negation then throws
                    // OverflowException.
                    return checked(0 - int.Parse(match.Groups[1].Value, NumberStyles.HexNumber, SystemInfo.ENGLISH_CULTUREINFO));
                }
                else
                {
                    return int.Parse(match.Groups[1].Value, NumberStyles.HexNumber, SystemInfo.ENGLISH_CULTUREINFO);
                }
            }

            match = binRegex.Match(text);
            if (match.Success)
            {
                string val = match.Groups[1].Value;
                int result = 0;
                for (int i = 0; i < val.Length; i++)
                {
                    if (val[i] != '0' && val[i] != '1')
                        throw new FormatException();
                    // The same unchecked shift as in TryParseInteger: b'11 builds 1, then 3, and
                    // digits past 32 drop the oldest bits.
                    result <<= 1;
                    if (val[i] == '1')
                    {
                        result |= 1;
                    }
                }
                return result;
            }

            var match_result_pair = INTEGER_REGEX_COLLECTION
                .Select(item => System.Tuple.Create(item.Item1.Match(text), item.Item2))
                .Where(item => item.Item1.Groups["VALUE"].Success);
            // Returns from the first matching suffix pattern, as the Try form does; "16K" with
            // unit 1000 gives 16000.
            foreach (var match_result in match_result_pair)
            {
                return checked(int.Parse(match_result.Item1.Groups["VALUE"].Value, NumberStyles.Integer, SystemInfo.ENGLISH_CULTUREINFO)
                    * (int)Math.Pow(unit, match_result.Item2));
            }

            // if all does not work, we use the build-in parse method
            return int.Parse(text, NumberStyles.Integer, SystemInfo.ENGLISH_CULTUREINFO);
        }

        /// <summary>
        /// No suffix, hex or binary handling, only NumberStyles.Float, which allows a sign, a
        /// decimal point and an exponent ("1e3" gives 1000) but no thousands separators.
        /// </summary>
        public static bool TryParseFloat(string source, out float result)
        {
            return float.TryParse(source, NumberStyles.Float, SystemInfo.ENGLISH_CULTUREINFO, out result);
        }

        /// <summary>
        /// Throws FormatException on text TryParseFloat rejects. Unlike ParseDouble, it does no k
        /// or M scaling.
        /// </summary>
        public static float ParseFloat(string source)
        {
            return float.Parse(source, NumberStyles.Float, SystemInfo.ENGLISH_CULTUREINFO);
        }

        /// <summary>
        /// Tries the k and M patterns first and then plain parsing. There is no hex or binary form
        /// here; for example, "0.5M" with unit 1024 gives 524288.
        /// </summary>
        public static bool TryParseDouble(string source, out double result, int unit = 1024)
        {
            try
            {
                var match_result_pair = DOUBLE_REGEX_COLLECTION
                    .Select(item => System.Tuple.Create(item.Item1.Match(source), item.Item2))
                    .Where(item => item.Item1.Groups["VALUE"].Success);

                foreach (var match_result in match_result_pair)
                {
                    double processed_result;
                    if (double.TryParse(match_result.Item1.Groups["VALUE"].Value, NumberStyles.Float, SystemInfo.ENGLISH_CULTUREINFO, out processed_result))
                    {
                        result = processed_result * Math.Pow(unit, match_result.Item2);
                        return true;
                    }
                    else
                    {
                        result = 0.0f;
                        return false;
                    }
                }

                // if none matches, let the parser choose for itself
                return double.TryParse(source, NumberStyles.Float, SystemInfo.ENGLISH_CULTUREINFO, out result);
            }
            catch
            {
                // we ignore any unexpected exception
                result = 0.0f;
                return false;
            }
        }

        /// <summary>
        /// Same order as TryParseDouble, with exceptions passed to the caller; "2k" gives 2048.0.
        /// </summary>
        public static double ParseDouble(string source, int unit = 1024)
        {
            var match_result_pair = DOUBLE_REGEX_COLLECTION
                .Select(item => System.Tuple.Create(item.Item1.Match(source), item.Item2))
                .Where(item => item.Item1.Groups["VALUE"].Success);

            foreach (var match_result in match_result_pair)
            {
                return double.Parse(match_result.Item1.Groups["VALUE"].Value, NumberStyles.Float, SystemInfo.ENGLISH_CULTUREINFO)
                    * Math.Pow(unit, match_result.Item2);
            }

            // if none matches, let the parser choose for itself
            return double.Parse(source, NumberStyles.Float, SystemInfo.ENGLISH_CULTUREINFO);
        }
    }
}
