/*
 * Turns a byte-size literal such as 4kb or 2MB into a count of bytes, scaling by 1024 for k and by
 * 1024*1024 for m (2MB gives 2,097,152). Text that the anchored pattern rejects records
 * PARSE_ERROR and yields a token with Value 0.
 */
using System;
using System.Text.RegularExpressions;
using Quaneno.Core;
using Quaneno.QCode.Compiler;

namespace Quaneno.QCode.Syntax
{
    public class SizeToken : Token, INumberToken
    {
        public SizeToken(string text, Location location) : base(text, location)
        {
        }

        public int Value
        {
            get;
            private set;
        }

        internal static SizeToken CreateToken(IErrorCollect ec, string text, Location location)
        {
            var rslt = new SizeToken(text, location);
            var match = regex.Match(text);
            if (!match.Success)
            {
                ec.Add(location, QCodeErrorId.PARSE_ERROR);
                return rslt;
            }
            // When the unit group is absent, its value is an empty string, which falls to the
            // plain-bytes branch. ToLower lets K and M match.
            var prefix = match.Groups[2].Value.ToLower();
            int n = StringUtils.ParseInteger(match.Groups[1].Value, 1024);
            if (prefix == "m")
            {
                rslt.Value = 1024 * 1024 * n;
            }
            else if (prefix == "k")
            {
                rslt.Value = 1024 * n;
            }
            else
            {
                rslt.Value = n;
            }
            return rslt;
        }

        static private Regex regex = new Regex(@"^([0-9]+)([km])?b$", RegexOptions.IgnoreCase);
    }
}
