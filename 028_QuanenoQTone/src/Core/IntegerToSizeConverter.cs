/*
 * Formats a bound int as a size string in the radix named by the second bound enum. Hex gives
 * uppercase hex with an H suffix, Dec gives digit-grouped decimal, and either is followed by Unit.
 */
using Quaneno.QTone.Gui;
using System;
using System.Globalization;

namespace Quaneno.QTone.Core
{
    internal class IntegerToSizeConverter : IMultiValueConverters
    {
        public string Unit { get; set; }

        public IntegerToSizeConverter() : base(2, "0H") { Unit = string.Empty; }

        public override Object Convert(Object[] values, Type targetType,
            Object parameter, CultureInfo culture)
        {
            if (!VerifyValues(values)) return DefaultValue;
            if (!values[1].GetType().IsEnum || values[0].GetType() != typeof(int) || targetType != typeof(string))
                return DefaultValue;

            RadixType radixType = (RadixType)values[1];
            int size = (int)values[0];

            switch (radixType)
            {
                // Example: 4096 gives 1000H in Hex and 4,096 in Dec under a comma-grouping
                // culture. A non-string target, a non-int size or an unhandled radix returns 0H.
                case RadixType.Hex: return $"{((int)size).ToString("X")}H{Unit}";
                case RadixType.Dec: return $"{((int)size).ToString("#,0")}{Unit}";
            }

            return DefaultValue;
        }
    }
}
