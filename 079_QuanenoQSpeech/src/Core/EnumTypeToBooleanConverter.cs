/*
 * Two-way converter for binding an enum property to a checkable control. Convert reports whether
 * the bound value equals the enum passed as the parameter. ConvertBack writes that parameter back
 * only when the control becomes true.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Quaneno.QSpeech.Core {
    class EnumTypeToBooleanConverter : IValueConverters {
        public EnumTypeToBooleanConverter() : base(false) {
        }
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            if (!VerifyValue(value)) {
                return DefaultValue;
            }
            var targetValue = (Enum) parameter;
            try {
                // Enum.Equals also compares the enum type, so a value of a different enum type
                // with the same number is not equal.
                return Equals(targetValue, value);
            }
            catch {
                return DefaultValue;
            }
        }
        public override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            try {
                var targetValue = (Enum) parameter;
                // False returns Binding.DoNothing, so the source keeps the value selected through
                // another control instead of being cleared.
                return (bool) value ? targetValue : Binding.DoNothing;
            }
            catch {
                return Binding.DoNothing;
            }
        }
    }
}
