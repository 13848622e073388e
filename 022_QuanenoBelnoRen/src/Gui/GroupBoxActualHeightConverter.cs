/*
 * Reduces a bound height by 12 and clamps the result at 0. For example, 100 gives 88 and 8 gives
 * 0. ConvertBack returns its input unchanged.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Quaneno.BelnoRen.Gui
{
    class GroupBoxActualHeightConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value must be a boxed double; any other type makes the cast throw.
            if (((double)value - 12) >= 0)
                return (double)value - 12;
            else
                return 0.0;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }
}
