/*
 * Returns the bound value unchanged in both directions, so putting it into a binding leaves that
 * binding's results the same.
 */
using System;
using System.Windows.Data;

namespace Quaneno.QTone.Core
{
    internal class DebugConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value;
        }
    }
}
