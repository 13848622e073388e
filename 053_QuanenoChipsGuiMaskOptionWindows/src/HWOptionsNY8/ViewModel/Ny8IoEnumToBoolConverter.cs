using System;
using Quaneno.Core;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel
{
    /// <summary>
    /// converter between io enum and ui bool value
    /// </summary>
    public class Ny8IoEnumToBoolConverter : System.Windows.Data.IValueConverter
    {
        /// <summary>
        /// convert
        /// </summary>
        /// <param name="value">model value</param>
        /// <param name="targetType">no use</param>
        /// <param name="parameter">compare value</param>
        /// <param name="culture">no use</param>
        /// <returns></returns>
        public object Convert(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            // Yields true only when the bound model value equals the parameter; a null value
            // throws here.
            return value.Equals(parameter);
        }

        /// <summary>
        /// convert back
        /// </summary>
        /// <param name="value">ui value</param>
        /// <param name="targetType">no use</param>
        /// <param name="parameter">compare value</param>
        /// <param name="culture">no use</param>
        /// <returns></returns>
        public object ConvertBack(object value, Type targetType, object parameter,
                        System.Globalization.CultureInfo culture)
        {
            // Only IoType parameters are handled; any other parameter leaves the source untouched.
            object returnValue = null;
            if (parameter is IoType)
                returnValue = IoType.Normal;
            else
                return System.Windows.Data.Binding.DoNothing;
            // Checking a button writes its parameter back; unchecking writes IoType.Normal, so
            // clearing any option falls back to Normal.
            return value.Equals(true) ? parameter : returnValue;
        }
    }
}
