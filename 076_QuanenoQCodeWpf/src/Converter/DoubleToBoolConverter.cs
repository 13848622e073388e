/*
 * Converts a double into whether it equals the number parsed from the string converter parameter,
 * and converts true back into that number.
 */
using System;
using System.Windows.Data;

namespace Quaneno.QCode.Wpf.Converter
{
    public class DoubleToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is double)
            {
                // The parameter must be a string that parses as a double. For example, 1.5 with
                // "1.5" gives true. double.Parse here uses the current culture, not the culture
                // argument.
                return (double)value == double.Parse((string)parameter);
            }

            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The bound value is cast straight to bool. False gives UnsetValue.
            if ((bool)value == false)
            {
                return System.Windows.DependencyProperty.UnsetValue;
            }
            else
            {
                return double.Parse((string)parameter);
            }
        }
    }
}
