/*
 * Packs all multi-binding values into one array. Convert never calls VerifyValues, so the length
 * of 0 is not checked and UnsetValue entries pass through.
 */
using System;
using System.Globalization;
using System.Linq;

namespace Quaneno.VoiceEncoder.Core
{
    internal class MultiObjectConverter : IMultiValueConverters
    {
        public MultiObjectConverter()
            : base(0, string.Empty)
        { }

        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // ToArray returns a new array holding the same elements. A null values array throws.
            return values.ToArray();
        }
    }
}
