/*
 * A WPF value converter that chooses a foreground brush by whether the bound value equals the
 * converter parameter. In the other direction, it turns a true value back into that parameter.
 */
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace Quaneno.QCode.Wpf.Converter
{
    public class DefaultForegroundConverter : IValueConverter
    {
        public object Convert(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            // Equals is called on the bound value, so a null value throws. A match gives blue and
            // anything else the system control-text brush.
            if (value.Equals(parameter) == false)
            {
                return SystemColors.ControlTextBrush;
            }
            else
            {
                return Brushes.Blue;
            }
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            // Only true maps back to the parameter. Any other value gives UnsetValue, so no value
            // is produced for the source.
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
