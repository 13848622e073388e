/*
 * Parses a millisecond literal into a token whose TimeInMs keeps any fraction and whose Value
 * holds the whole milliseconds. CreateToken uses double or int parsing depending on whether a
 * fractional part matched, and the ITimeToken members convert TimeInMs to seconds and
 * microseconds. Any parse failure records PARSE_ERROR but still returns the token, with its unset
 * values at zero.
 */
using Quaneno.QCode.Compiler;
using System.Text.RegularExpressions;
using System.Globalization;
using Quaneno.Core;

namespace Quaneno.QCode.Syntax
{
    public sealed class TimeMsToken : Token, ITimeToken
    {
        private static Regex _patternRegex;
        private TimeMsToken(string text, Location location) : base(text, location)
        {
        }

        static private Regex PatternRegex
        {
            get
            {
                if (_patternRegex == null)
                {
                    // Allows whitespace between the number and ms, so both 250ms and 250 ms match.
                    // Case is ignored and the match may start anywhere in the text.
                    _patternRegex = new Regex(@"(\d+(\.\d+)?)\s*ms", RegexOptions.IgnoreCase);
                }
                return _patternRegex;
            }
        }

        internal static TimeMsToken CreateToken(IErrorCollect ec, string text, Location location)
        {
            var rslt = new TimeMsToken(text, location);
            var match = PatternRegex.Match(text);
            if (match.Success)
            {
                if (match.Groups[2].Success)
                {
                    double d;
                    if (double.TryParse(match.Groups[1].Value, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
                        rslt.TimeInMs = d;
                    else
                        ec.Add(location, QCodeErrorId.PARSE_ERROR);

                    // For example, 1.5 ms gives TimeInMs 1.5 and Value 1.
                    rslt.Value = (int)rslt.TimeInMs;
                }
                else
                {
                    int n;
                    if (int.TryParse(match.Groups[1].Value, out n))
                        rslt.Value = n;
                    else
                        ec.Add(location, QCodeErrorId.PARSE_ERROR);
                    
                    rslt.TimeInMs = (rslt.Value);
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
                // For example, 250 ms gives 0.25 s.
                return TimeInMs / 1000.0;
            }
        }

        public double TimeInMs { get; private set; }

        double ITimeToken.TimeInUs
        {
            get
            {
                // For example, 1.5 ms gives 1500 us.
                return TimeInMs * 1000.0;
            }
        }

        public int Value { get; private set; }
    }
}
