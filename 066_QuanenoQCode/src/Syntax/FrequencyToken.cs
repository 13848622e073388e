/*
 * Parses a hertz literal such as 440hz or 12.5Hz into a token that holds ValueInHz as a double and
 * Value as a whole number of hertz. CreateToken uses double parsing when a fractional part is
 * present and int parsing otherwise, then derives the other field from the one it parsed. Failures
 * are added to the error collector and the token is returned anyway, with unset values at zero.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Quaneno.QCode.Syntax
{
    /// <summary>
    /// Represents a frequency in hertz.
    /// </summary>
    public sealed class FrequencyToken : Token, IFrequencyToken
    {
        private static Regex _patternRegex;
        private FrequencyToken(string text, Location location) : base(text, location)
        {
        }

        static private Regex PatternRegex
        {
            get
            {
                if (_patternRegex == null)
                {
                    // Needs hz directly after the digits, in any case. The pattern is not
                    // anchored, so the first such run in the text is taken.
                    _patternRegex = new Regex(@"(\d+(\.\d+)?)hz", RegexOptions.IgnoreCase);
                }
                return _patternRegex;
            }
        }

        internal static FrequencyToken CreateToken(IErrorCollect ec, string text, Location location)
        {
            var rslt = new FrequencyToken(text, location);
            var match = PatternRegex.Match(text);
            if (match.Success)
            {
                if (match.Groups[2].Success)
                {                    
                    double decimalHz;
                    if (double.TryParse(match.Groups[1].Value, NumberStyles.Float, CultureInfo.InvariantCulture, out decimalHz))
                        rslt.ValueInHz = decimalHz;
                    else
                        ec.Add(location, QCodeErrorId.PARSE_ERROR);

                    // The cast truncates toward zero, so 12.5hz yields Value 12.
                    rslt.Value = (int)rslt.ValueInHz;
                }
                else
                {
                    int integerHz;
                    // Digits too long for an int fail here, leaving both Value and ValueInHz at 0.
                    if (int.TryParse(match.Groups[1].Value, out integerHz))
                        rslt.Value = integerHz;
                    else
                        ec.Add(location, QCodeErrorId.PARSE_ERROR);

                    rslt.ValueInHz = (rslt.Value);
                }
            }
            else
            {
                ec.Add(location, QCodeErrorId.PARSE_ERROR);
            }

            return rslt;
        }

        public double ValueInHz
        {
            get;
            set;
        }

        double IFrequencyToken.ValueInKHz
        {
            get
            {
                return ValueInHz / 1000;
            }
        }

        double IFrequencyToken.ValueInMHz
        {
            get
            {
                // For example, 12,500,000 Hz gives 12.5 MHz.
                return ValueInHz / (1000*1000);
            }
        }

        public int Value
        {
            get;
            private set;
        }
    }
}
