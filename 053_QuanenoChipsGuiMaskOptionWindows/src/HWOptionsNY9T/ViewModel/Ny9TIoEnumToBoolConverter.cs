using System;
using System.Globalization;
using System.Windows.Data;
using Quaneno.Core;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY9T.ViewModel
{
    /// <summary>
    /// Binds an enum-valued option to a radio button. Each button passes its own enum member as the
    /// converter parameter.
    /// </summary>
    public class Ny9TIoEnumToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A button is checked only when the bound value equals that button's member.
            if (value.Equals(parameter))
            {
                return true; // Required to return a value to bind
            }
            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A checked button writes its own member back. An unchecked one writes nothing, so
            // the member its group just selected stays.
            if (value.Equals(true))
            {
                return parameter; // Required to return a value to bind
            }
            return Binding.DoNothing;
        }
    }
}
