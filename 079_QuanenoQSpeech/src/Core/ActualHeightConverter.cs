/*
 * Computes a non-negative height from two bound doubles by subtracting the second from the first.
 * It falls back to the default of 0 when the base check fails, when either value is not a double,
 * or when the difference would be negative.
 */
using System.Windows;
using System.Globalization;
using System;
using System.Linq;

namespace Quaneno.QSpeech.Core {
    class ActualHeightConverter : IMultiValueConverters {
        public ActualHeightConverter()
            : base(2, 0d) {
        }
        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture) {
            if (!VerifyValues(values) || values.Any(value => value.GetType() != typeof(Double))) {
                return DefaultValue;
            }
            // Example: 120 and 20 give 100. With 20 and 120 the difference is -100, so the default
            // 0 is returned instead of a negative height.
            if ((double) values[0] - (double) values[1] >= 0) {
                return (double) values[0] - (double) values[1];
            }
            return DefaultValue;
        }
    }
}
