/*
 * Formats values[0] like the plain hex converter, but hex output has no "0x" prefix. Instead, the
 * uppercase hex digits go through UIHelper.GenSeparatedHexString with a group size of 4 and a
 * space separator. values[1] picks hex when true, and a bool-string parameter enables N0 grouping
 * for decimal output. Only UInt64 and int inputs are handled; negative ints give an empty string
 * and other types give null.
 */
using Q_Writer.Core;
using System;
using System.Globalization;
using System.Windows.Data;

namespace Q_Writer.ValueConverter
{
    public class NumberToSeparatedHexStringMultiConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            bool hex = (values[1] is bool) && (bool)values[1];
            bool comma = false;
            string parameterString = parameter as string;
            if (parameterString != null)
            {
                comma = System.Convert.ToBoolean(parameterString);
            }
            if (values[0] is UInt64)
            {
                UInt64 n = System.Convert.ToUInt64(values[0]);
                // The separated string is built before the hex flag is checked, so it is computed
                // for decimal output too.
                string hexString = UIHelper.GenSeparatedHexString(n.ToString("X"), 4, " ");

                // A null result from the helper becomes an empty string.
                if (!hex)
                    return n.ToString(comma ? "N0" : "D");
                else if (hexString != null)
                    return hexString;
                else
                    return "";
            }
            else if (values[0] is int)
            {
                int n = System.Convert.ToInt32(values[0]);
                // A negative int returns early, before its hex digits are formatted.
                if (n < 0)
                {
                    return string.Empty;
                }
                string hexString = UIHelper.GenSeparatedHexString(n.ToString("X"), 4, " ");

                if (!hex)
                    return n.ToString(comma ? "N0" : "D");
                else if (hexString != null)
                    return hexString;
                else
                    return "";
            }
            // Any value that is neither UInt64 nor int, including null, returns null.
            return null;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return new object[] { Binding.DoNothing, Binding.DoNothing };
        }
    }
}
