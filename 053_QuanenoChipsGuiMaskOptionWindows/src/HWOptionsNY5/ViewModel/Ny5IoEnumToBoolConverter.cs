/*
 * Lets radio-style grid cells bind to a row's IoType: a cell is checked when the bound value
 * equals the cell's parameter.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY5.ViewModel
{
    public class Ny5IoEnumToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value.Equals(parameter);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Unchecking returns Unknown, which the IoModel.IoType setter ignores, so only the
            // newly checked cell changes the type.
            return value.Equals(true) ? parameter : IoType.Unknown;
        }
    }
}
