/*
 * Shows the remaining size as the second bound integer minus the first, formatted in the bound
 * radix by IntegerToSizeConverter. A negative remainder is formatted from its absolute value with
 * a "-" prefix. Failed checks or exceptions give "0H".
 */
using System;
using System.Globalization;
using Quaneno.QSpeech.Core.Factory;

namespace Quaneno.QSpeech.Core {
    class IntegerToRemainSizeConverter : IMultiValueConverters {
        public IntegerToRemainSizeConverter() : base(3, "0H") { }
        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture) {
            try {
                if (!VerifyValues(values) || !VerifyEnumTypes(values, new[] { 2 }) || !VerifyTypes(values, typeof(int), new[] { 0, 1 })) {
                    return DefaultValue;
                }
                var temp1 = (int) values[0];
                var temp2 = (int) values[1];
                var temp4 = (RadixType) values[2];

                // Example: used 300 of 1000 gives 700, which is formatted directly. Used 1200 of
                // 1000 gives -200, so 200 is formatted and "-" is prepended.
                var temp3 = temp2 - temp1;
                return temp3 < 0 ? string.Format("-{0}", new IntegerToSizeConverter().Convert(new object[] {Math.Abs((int) temp3), temp4}, targetType, parameter, culture)) : new IntegerToSizeConverter().Convert(new object[] {(int) temp3, temp4}, targetType, parameter, culture);
            }
            catch {
                return DefaultValue;
            }
        }
    }
}
