/*
 * Maps a bound boolean to an image scaling mode for WPF bindings: true picks high-quality scaling,
 * false leaves it unspecified, and converting back hands the value through unchanged.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace Quaneno.Gui.Wpf;

internal class BooleanToBitmapScalingModeConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is null || value.GetType() != typeof(bool))
        {
            return false;
        }
        return (bool)value ? BitmapScalingMode.HighQuality : BitmapScalingMode.Unspecified;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        return value;
    }
}
