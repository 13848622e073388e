/*
 * Formats a bound int or ulong for display, switching to hex when the second bound value is true.
 */
using System;
using System.Windows.Data;

namespace Q_Writer.ValueConverter
{
    /// <summary>
    /// 轉換數字為字串
    /// </summary>
    public class NumberToStringMultiConverter : IMultiValueConverter
    {
        public object Convert( object[] values, Type targetType, object parameter,
                                System.Globalization.CultureInfo culture)
        {
            var isHex = values[1] is bool && (bool)values[1];
            var params0 = false;

            if (parameter is string str)
            {
                // The parameter must read as true or false; true selects grouped digits.
                params0 = System.Convert.ToBoolean(str);
            }

            if (values[0] is ulong)
            {
                var val = System.Convert.ToUInt64(values[0]);
                if (val < 0) return string.Empty;

                if (isHex) return val.ToString("X") ?? "";

                // For 1234567, hex gives 12D687; otherwise N0 gives "1,234,567" under an en-US
                // current culture, and D gives "1234567".
                return val.ToString(params0 ? "N0" : "D");
            }

            if (values[0] is int)
            {
                var val = System.Convert.ToInt32(values[0]);
                // Negative ints show as empty text.
                if (val < 0) return string.Empty;

                if (isHex) return val.ToString("X") ?? "";

                return val.ToString(params0 ? "N0" : "D");
            }

            // Any other type, including null, yields null.
            return null;
        }

        public object[] ConvertBack( object value, Type[] targetTypes,
                                        object parameter, System.Globalization.CultureInfo culture)
        {
            // Display only: edits never write back to either source.
            return new object[] { Binding.DoNothing, Binding.DoNothing };
        }
    }
}
