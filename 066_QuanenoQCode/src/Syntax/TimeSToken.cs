/*
 * Parses a seconds literal into a token with TimeInSeconds as a double and Value as whole seconds,
 * and converts to milliseconds and microseconds through ITimeToken. CreateToken parses as a double
 * when a fractional part matched and as an int otherwise, then derives the other field from the
 * parsed one. Text the pattern does not match, or an integer that fails to parse, adds PARSE_ERROR
 * to the collector; the token is returned either way.
 */
using Quaneno.QCode.Compiler;
using System.Text.RegularExpressions;
using System.Globalization;
using Quaneno.Core;

namespace Quaneno.QCode.Syntax
{
    public sealed class TimeSToken : Token, ITimeToken
    {
        private static Regex _patternRegex;
        private TimeSToken(string text, Location location) : base(text, location)
        {
        }

        static private Regex PatternRegex
        {
            get
            {
                if (_patternRegex == null)
                {
                    // Only a trailing s is required. The pattern is case-insensitive and
                    // unanchored, so the first digits followed by s anywhere in the text are used.
                    _patternRegex = new Regex(@"(\d+(\.\d+)?)s", RegexOptions.IgnoreCase);
                }
                return _patternRegex;
            }
        }

        internal static TimeSToken CreateToken(IErrorCollect ec, string text, Location location)
        {
            var rslt = new TimeSToken(text, location);
            var match = PatternRegex.Match(text);
            if (match.Success)
            {
                if (match.Groups[2].Success)
                {
                    double d;
                    if (double.TryParse(match.Groups[1].Value, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
                        rslt.TimeInSeconds = d;

                    // For example, 2.25s gives TimeInSeconds 2.25 and Value 2.
                    rslt.Value = (int)rslt.TimeInSeconds;
                }
                else
                {
                    int n;
                    if (int.TryParse(match.Groups[1].Value, out n))
                        rslt.Value = n;
                    else
                        ec.Add(location, QCodeErrorId.PARSE_ERROR);
                    
                    rslt.TimeInSeconds = (rslt.Value);
                }
            }
            else
            {
                ec.Add(location, QCodeErrorId.PARSE_ERROR);
            }

            return rslt;
        }

        public double TimeInSeconds
        {
            get;
            set;
        }

        double ITimeToken.TimeInMs
        {
            get
            {
                return TimeInSeconds * 1000.0;
            }
        }

        double ITimeToken.TimeInUs
        {
            get
            {
                // For example, 2.25 s gives 2,250,000 us.
                return (TimeInSeconds * 1000.0) * 1000.0;
            }
        }

        public int Value
        {
            get;
            private set;
        }
    }
}
