/*
 * Picks one of two bound booleans using a third. When the first value is true it returns the third
 * value, otherwise the second. Non-bool input or a failure gives false.
 */
using System.Linq;
using System.Globalization;
using System;
namespace Quaneno.QSpeech.Core {
    class BooleanToTargetConverter : IMultiValueConverters {
        public BooleanToTargetConverter() : base(3, false) {
        }
        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture) {
            if (!VerifyValues(values) || values.Any(value => value.GetType() != typeof(bool))) {
                return DefaultValue;
            }
            try {
                var ifTure = (bool) values[0];
                var condition1 = (bool) values[1];
                var condition2 = (bool) values[2];
                // Example: (true, false, true) yields true from the third slot, and (false, false,
                // true) yields false from the second slot.
                return (ifTure ? condition2 : condition1);
            }
            catch {
                return DefaultValue;
            }
        }
    }
}
