/*
 * Returns the first bound double minus the second, or 0 when the inputs are missing or the
 * difference would be negative.
 */
using System;

namespace Quaneno.QTone.Core
{
    internal class ActualHeightConverter : IMultiValueConverters
    {
        public ActualHeightConverter() : base(2, 0d) { }

        public override object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (!VerifyValues(values)) return DefaultValue;
            // Example: 120 and 20 give 100, while 20 and 120 give 0.
            return ((double)values[0] - (double)values[1] >= 0d) ? (double)values[0] - (double)values[1] : DefaultValue;
        }
    }
}
