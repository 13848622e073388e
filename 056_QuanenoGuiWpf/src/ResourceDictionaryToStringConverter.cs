using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Quaneno.Gui.Wpf;

/// <summary>
/// Reads the text stored in a ResourceDictionary (the binding source) under the key given as
/// ConverterParameter; an empty string when the dictionary or the key is missing.
/// </summary>
public class ResourceDictionaryToStringConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is ResourceDictionary dictionary && parameter != null && dictionary.Contains(parameter))
        {
            return dictionary[parameter]?.ToString() ?? string.Empty;
        }
        return string.Empty;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => Binding.DoNothing;
}
