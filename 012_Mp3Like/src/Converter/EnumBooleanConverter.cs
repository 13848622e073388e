using System;
using System.Globalization;
using System.Windows.Data;

namespace Mp3Like.Converter
{
    /// <summary>
    /// Checks a radio button when the bound enum value has the name given as parameter; checking
    /// the button sets the value to that member.
    /// </summary>
    public class EnumBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value != null && value.ToString() == parameter as string;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is true ? Enum.Parse(targetType, (string)parameter) : Binding.DoNothing;
        }
    }
}
