/*
 * A number token whose Value comes from StringUtils.TryParseInteger on the source text; when that
 * parse fails, Value stays 0.
 */
using Quaneno.Core;

namespace Quaneno.QCode.Syntax
{
    public class NumberToken : Token, INumberToken
    {
        public NumberToken(string text, Location location)
            : base(text, location)
        {
            int parsedValue;
            if (StringUtils.TryParseInteger(text, out parsedValue)) { 
                this.Value = parsedValue;
            }
        }

        public int Value { get; private set; }
    }
}
