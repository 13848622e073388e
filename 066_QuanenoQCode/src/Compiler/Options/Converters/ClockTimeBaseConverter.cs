/*
 * Converts a clock time-base text with an ms unit into one of twelve ClockTimeBase values,
 * matching the number exactly as it is written. A bare number is reported as lacking its unit.
 * Anything else is reported as not recognized, including a well-formed ms value that is not in the
 * table.
 */
using Quaneno.QCode.Compiler.Util;
using Quaneno.Core;
using System.Text.RegularExpressions;

namespace Quaneno.QCode.Compiler.Options.Converters
{
    class ClockTimeBaseConverter : IOptionValueConverter
    {
        /// <summary>
        /// No space is allowed between the number and ms; the ms may be in any letter case.
        /// </summary>
        readonly Regex _regex = new Regex(@"^([0-9]+(\.[0-9]+)?)ms$", RegexOptions.IgnoreCase);
        readonly Regex regexNoUnit = new Regex(@"^[0-9]+(\.[0-9]+)?$");

        public bool TryConvertFrom(string value, ITextLocation location, QCode.Compiler.IErrorCollect ec, out object result)
        {
            var match = this._regex.Match(value);

            if (match.Success)
            {
                // The comparison is on the text, so 0.250ms or 1.0ms fall through to an error even
                // though they equal a listed value.
                switch (match.Groups[1].Value)
                {
                    case "0.0625":
                        result = ClockTimeBase.TIMEBASE_0_0625;
                        return true;
                    case "0.064":
                        result = ClockTimeBase.TIMEBASE_0_064;
                        return true;
                    case "0.125":
                        result = ClockTimeBase.TIMEBASE_0_125;
                        return true;
                    case "0.128":
                        result = ClockTimeBase.TIMEBASE_0_128;
                        return true;
                    case "0.25":
                        result = ClockTimeBase.TIMEBASE_0_250;
                        return true;
                    case "0.256":
                        result = ClockTimeBase.TIMEBASE_0_256;
                        return true;
                    case "0.512":
                        result = ClockTimeBase.TIMEBASE_0_512;
                        return true;
                    case "1":
                        result = ClockTimeBase.TIMEBASE_1_000;
                        return true;
                    case "1.024":
                        result = ClockTimeBase.TIMEBASE_1_024;
                        return true;
                    case "2.048":
                        result = ClockTimeBase.TIMEBASE_2_048;
                        return true;
                    case "4":
                        result = ClockTimeBase.TIMEBASE_4_000;
                        return true;
                    case "4.096":
                        result = ClockTimeBase.TIMEBASE_4_096;
                        return true;
                }
            }

            // Only reached when no table entry matched. For example, 0.5 gets a missing-unit
            // error, while 0.5ms gets not-recognized because regexNoUnit allows no unit.
            if (this.regexNoUnit.IsMatch(value))
            {
                ec.Add(location, QCodeErrorId.CONFIG_OPTION_VALUE_WITHOUT_UNIT);
            }
            else
            {
                ec.Add(location, QCodeErrorId.CONFIG_OPTION_VALUE_NOT_RECOGNIZED);
            }

            // Every failure path leaves a null result.
            result = null;
            return false;
        }
    }
}
