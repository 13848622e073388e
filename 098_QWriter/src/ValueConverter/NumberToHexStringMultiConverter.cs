/*
 * Formats values[0] as decimal or as "0x"-prefixed uppercase hex, chosen by the bool in values[1].
 * A string parameter parsed as a bool turns on thousands grouping for decimal output. Only UInt64
 * and int are formatted; negative ints give an empty string. For example, 48879 gives "0xBEEF" in
 * hex, or "48,879" with grouping under an en-US culture.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Q_Writer.ValueConverter
{
    public class NumberToHexStringMultiConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // A missing or non-bool flag means decimal output.
            bool hex = (values[1] is bool) && (bool)values[1];
            bool comma = false;
            string parameterString = parameter as string;
            if (parameterString != null)
            {
                // Convert.ToBoolean accepts "True" or "False" in any case; any other string throws
                // FormatException.
                comma = System.Convert.ToBoolean(parameterString);
            }
            if (values[0] is UInt64)
            {
                UInt64 n = System.Convert.ToUInt64(values[0]);
                if (n < 0) { return string.Empty; }
                if (!hex)
                {
                    // N0 and D format with the current thread culture, not the culture argument.
                    return n.ToString(comma ? "N0" : "D");
                }
                return "0x" + n.ToString("X");
            }
            else if (values[0] is int)
            {
                int n = System.Convert.ToInt32(values[0]);
                if (n < 0) { return string.Empty; }
                if (!hex)
                {
                    return n.ToString(comma ? "N0" : "D");
                }
                return "0x" + n.ToString("X");
            }
            // Other numeric types such as long or uint, and null, yield null.
            return null;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return new object[] { Binding.DoNothing, Binding.DoNothing };
        }
    }
}
