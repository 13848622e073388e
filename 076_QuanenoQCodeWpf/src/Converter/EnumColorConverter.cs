/*
 * Colors a bound value blue when it equals the converter parameter and black otherwise. In the
 * other direction, it turns true back into the parameter.
 */
using System;
using System.Windows.Data;
using System.Windows;
using System.Windows.Media;
using System.Globalization;

namespace Quaneno.QCode.Wpf.Converter
{
    class EnumColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // This uses the value's own Equals, so an enum value matches only a parameter of the
            // same enum type and value, not its name as a string.
            if (value.Equals(parameter) == false)
            {
                return Brushes.Black;
            }
            else
            {
                return Brushes.Blue;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value.Equals(true) == false)
            {
                return DependencyProperty.UnsetValue;
            }
            else
            {
                return parameter;
            }
        }
    }
}
