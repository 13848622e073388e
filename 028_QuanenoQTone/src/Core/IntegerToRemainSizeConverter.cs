/*
 * Formats how much room is left. It subtracts the first bound int from the second and formats the
 * result through IntegerToSizeConverter in the radix given by the third value, prefixing a minus
 * sign when the result is negative.
 */
using Quaneno.QTone.Gui;
using System;
using System.Globalization;
using System.Windows;

namespace Quaneno.QTone.Core
{
    internal class IntegerToRemainSizeConverter : IMultiValueConverters
    {
        public IntegerToRemainSizeConverter() : base(3, "0H") { }

        public override Object Convert(Object[] values, Type targetType,
            Object parameter, CultureInfo culture)
        {
            try
            {
                if (!VerifyValues(values)) return DefaultValue;
                if (!values[2].GetType().IsEnum) return DefaultValue;
                RadixType radixType = (RadixType)values[2];
                int maxSize = (int)values[1];
                int remainSize = maxSize - (int)values[0];

                // Example: a maximum of 256 and a use of 288 in Hex gives -32, formatted as -20H.
                // The inner converter needs a string target; otherwise it returns 0H.
                return remainSize < 0 ? string.Format("-{0}", new IntegerToSizeConverter()
                    .Convert(new object[] { Math.Abs(remainSize), radixType }, targetType, parameter, culture)) :
                    new IntegerToSizeConverter().Convert(new object[] { remainSize, radixType }, targetType, parameter, culture);
            }
            catch { return DefaultValue; }
        }
    }
}
