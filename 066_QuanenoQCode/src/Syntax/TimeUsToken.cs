/*
 * Parses a microsecond literal into a token holding TimeInUs as a double and Value as whole
 * microseconds. CreateToken takes the double path when a fractional part matched and the int path
 * otherwise, setting the other field from the parsed one; the ITimeToken members then divide
 * TimeInUs down to milliseconds and seconds. A mismatch or failed parse adds PARSE_ERROR but still
 * returns the token, with unset values at zero.
 */
using Quaneno.QCode.Compiler;
using System.Text.RegularExpressions;
using System.Globalization;
using Quaneno.Core;

namespace Quaneno.QCode.Syntax
{
    public sealed class TimeUsToken : Token, ITimeToken
    {
        private static Regex _patternRegex;
        private TimeUsToken(string text, Location location) : base(text, location)
        {
        }

        static private Regex PatternRegex
        {
            get
            {
                if (_patternRegex == null)
                {
                    // Needs us right after the digits, in any case. The pattern is unanchored, so
                    // the first matching run in the text is taken.
                    _patternRegex = new Regex(@"(\d+(\.\d+)?)us", RegexOptions.IgnoreCase);
                }
                return _patternRegex;
            }
        }

        internal static TimeUsToken CreateToken(IErrorCollect ec, string text, Location location)
        {
            var rslt = new TimeUsToken(text, location);
            var match = PatternRegex.Match(text);
            if (match.Success)
            {
                if (match.Groups[2].Success)
                {
                    double d;
                    if (double.TryParse(match.Groups[1].Value, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
                        rslt.TimeInUs = d;
                    else
                        ec.Add(location, QCodeErrorId.PARSE_ERROR);

                    // For example, 12.7us gives TimeInUs 12.7 and Value 12, because the cast
                    // truncates.
                    rslt.Value = (int)rslt.TimeInUs;
                }
                else
                {
                    int n;
                    if (int.TryParse(match.Groups[1].Value, out n))
                        rslt.Value = n;
                    else
                        ec.Add(location, QCodeErrorId.PARSE_ERROR);
                    
                    rslt.TimeInUs = (rslt.Value);
                }
            }
            else
            {
                ec.Add(location, QCodeErrorId.PARSE_ERROR);
            }

            return rslt;
        }

        double ITimeToken.TimeInSeconds
        {
            get
            {
                // For example, 750 us gives 0.00075 s.
                return TimeInUs / (1000*1000.0);
            }
        }

        double ITimeToken.TimeInMs
        {
            get
            {
                // For example, 750 us gives 0.75 ms.
                return TimeInUs / 1000.0;
            }
        }

        public double TimeInUs
        {
            get;
            set;
        }

        public int Value
        {
            get;
            private set;
        }
    }
}
