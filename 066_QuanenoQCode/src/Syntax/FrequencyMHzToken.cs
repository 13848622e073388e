/*
 * Parses a megahertz literal into a token. CreateToken matches the text, then reads the number as
 * a double when it has a fractional part or as an int otherwise, and fills both Value (whole MHz)
 * and ValueInMHz. The IFrequencyToken members scale ValueInMHz up to kHz and Hz. Parse problems go
 * to the error collector, but a token is still returned, with its numbers left at zero.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Quaneno.QCode.Syntax
{
    public sealed class FrequencyMHzToken : Token, IFrequencyToken
    {
        private static Regex _patternRegex;
        private FrequencyMHzToken(string text, Location location) : base(text, location)
        {
        }

        static private Regex PatternRegex
        {
            get
            {
                if (_patternRegex == null)
                {
                    // The pattern is unanchored and case-insensitive, so the m and the optional hz
                    // may be in any case, and the first match anywhere in the text is used.
                    _patternRegex = new Regex(@"(\d+(\.\d+)?)m(hz)?", RegexOptions.IgnoreCase);
                }
                return _patternRegex;
            }
        }

        internal static FrequencyMHzToken CreateToken(IErrorCollect ec, string text, Location location)
        {
            var rslt = new FrequencyMHzToken(text, location);
            var match = PatternRegex.Match(text);
            if (match.Success)
            {
                // Group 2 exists only when there is a decimal part. For example, 2.5mhz gives
                // ValueInMHz 2.5 and Value 2, because the cast truncates.
                if (match.Groups[2].Success)
                {
                    double decimalMHz;
                    if (double.TryParse(match.Groups[1].Value, NumberStyles.Float, CultureInfo.InvariantCulture, out decimalMHz))
                        rslt.ValueInMHz = decimalMHz;
                    else
                        ec.Add(location, QCodeErrorId.PARSE_ERROR);
                                        
                    rslt.Value = (int)rslt.ValueInMHz;
                }
                else
                {
                    int integerMHz;
                    if (int.TryParse(match.Groups[1].Value, out integerMHz))
                        rslt.Value = integerMHz;
                    else
                        ec.Add(location, QCodeErrorId.PARSE_ERROR);                    
                    
                    rslt.ValueInMHz = (rslt.Value);
                }
            }
            else
            {
                ec.Add(location, QCodeErrorId.PARSE_ERROR);
            }

            return rslt;
        }

        double IFrequencyToken.ValueInHz
        {
            get
            {
                // For example, 2.5 MHz gives 2,500,000 Hz.
                return ValueInMHz*1000*1000;
            }
        }

        double IFrequencyToken.ValueInKHz
        {
            get
            {
                return ValueInMHz*1000;
            }
        }

        public double ValueInMHz
        {
            get;
            private set;
        }

        public int Value
        {
            get;
            private set;
        }
    }

}
