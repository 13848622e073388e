/*
 * Turns a bound value into a bracketed LED count label; only the forward direction produces text.
 */
using System;
using System.Windows.Data;

namespace Quaneno.Gui.Wpf.Dialog.LEDStrip
{
    class InfoTextConverter : IValueConverter
    {
        public object Convert(object value,
                      Type targetType,
                      object parameter,
                      System.Globalization.CultureInfo culture)
        {
            // The value goes in through its ToString, so 30 gives "( 30 LEDs )" and null gives "(
            // LEDs )".
            return $"( {value} LEDs )";
        }
        public object ConvertBack(object value,
                                   Type targetType,
                                   object parameter,
                                   System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
