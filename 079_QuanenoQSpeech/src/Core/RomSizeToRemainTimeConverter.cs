/*
 * Converts the unused ROM space into a remaining time. The free amount (second integer minus
 * first) is multiplied by 1000 and divided by the numeric value of the third, enum-typed value.
 * The result is shown in seconds when it reaches 1000 ms, otherwise in milliseconds.
 */
using System;
using System.Globalization;
using Quaneno.QSpeech.Core.Factory;

namespace Quaneno.QSpeech.Core {
    class RomSizeToRemainTimeConverter : IMultiValueConverters {
        public RomSizeToRemainTimeConverter() : base(3, "0.00ms") { }
        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture) {
            try {
                if (!VerifyValues(values) || !VerifyTypes(values, typeof(int), new[] { 0, 1 }) || !VerifyEnumTypes(values, new[] { 2 })) {
                    return DefaultValue;
                }
                //剩餘時間
                if ((int) values[1] < (int) values[0]) {
                    return DefaultValue;
                }
                // Example: 8000 free with a divisor of 8000 gives 1000.0, shown as "1.00s". 4000
                // free gives 500.0, shown as "500.00ms".
                var temp = ((int) values[1] - (int) values[0]) * 1000.0/(int) values[2];
                return temp >= 1000 ? string.Format("{0,4:0.00}s", temp/1000) : string.Format("{0,4:0.00}ms", temp);
            }
            catch {
                return DefaultValue;
            }
        }
    }
}
