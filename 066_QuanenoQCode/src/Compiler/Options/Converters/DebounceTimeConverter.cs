/*
 * Parses a debounce time such as 20ms into a whole number and rounds values above 16 up to a
 * multiple of 4. A bare number is reported as lacking its unit, and any other text gets an
 * expected-range error.
 */
using System;
using System.Text.RegularExpressions;
using Quaneno.Core;
using Quaneno.QCode.Compiler.Util;

namespace Quaneno.QCode.Compiler.Options.Converters
{
    class DebounceTimeConverter : IOptionValueConverter
    {
        /// <summary>
        /// Whitespace is allowed before ms here.
        /// </summary>
        private static Regex regex = new Regex(@"^[0-9]+\s*ms$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        private static Regex regexNoUnit = new Regex(@"^[0-9]+$", RegexOptions.IgnoreCase | RegexOptions.Singleline);

        public bool TryConvertFrom(string value, ITextLocation location, QCode.Compiler.IErrorCollect ec, out object r)
        {
            var match = regex.Match(value);
            if (match.Success)
            {
                // The unit is removed in any letter case before the value is passed to
                // ParseInteger.
                var t = StringUtils.ParseInteger(Regex.Replace(value, "ms", "", RegexOptions.IgnoreCase).Trim(), 1024);
                // Example: 18 becomes (18/4)*4+4 = 20. Values of 16 and below, and multiples of 4
                // such as 24, are kept unchanged.
                if (t > 16 && t % 4 != 0)
                    t = (t / 4) * 4 + 4;
                r = t;
                return true;
            }

            if (regexNoUnit.IsMatch(value))
            {
                ec.Add(location, QCodeErrorId.CONFIG_OPTION_VALUE_WITHOUT_UNIT);
            }
            else
            {
                ec.Add(location, QCodeErrorId.CONFIG_OPTION_VALUE_EXPECTED, "1 ~ 1000ms");
            }

            r = null;
            return false;
        }
    }
}
