/*
 * Combines two bound values into one enable state for a low-oscillator control. It returns true
 * only when both the 8 MHz EHXT flag and the 24 MHz EHXT selection are false.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel.UserControls
{
    class LowOscEnableConverter : IMultiValueConverter
    {
        private const string OutOfRangeString = "Only Support Two Arguments";
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Exactly two bound values are required; any other count throws.
            if (values.Length != 2) { throw new ArgumentOutOfRangeException(OutOfRangeString); }

            // The first value is cast without a guard, so a null or non-bool value throws here.
            bool is8MHzEhxtEnabled = (bool)values[0];

            bool is24MHzEhxtSelected;

            try
            {
                is24MHzEhxtSelected = (bool)values[1];
            }
            catch 
            {
                // Any failure to read the second value, such as null or a non-bool, counts as not
                // selected.
                is24MHzEhxtSelected = false;
            }

            // For example, (false, false) gives true, while (true, false) or (false, true) gives
            // false.
            if ((is8MHzEhxtEnabled == true) || (is24MHzEhxtSelected == true))
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
