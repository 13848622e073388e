/*
 * Numeric token read as a double and also exposed through INumberToken as an int.
 */
using System;
using System.Globalization;

namespace Quaneno.QCode.Syntax
{
    public sealed class FloatNumberToken : Token, INumberToken
    {
        public FloatNumberToken(String text, Location location)
            : base(text, location)
        {
            double d;
            // Parses with the invariant culture; on failure ValueNumber stays 0.
            if (Double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
            {
                this.ValueNumber = d;
            }
            // The cast truncates toward zero: "2.9" gives 2, "-2.9" gives -2, and unparsed text
            // gives 0.
            _intValue = (int)ValueNumber;
        }

        public double ValueNumber { get; private set; }

        int _intValue;
        int INumberToken.Value
        {
            get
            {
                return _intValue;
            }
        }

    }
}
