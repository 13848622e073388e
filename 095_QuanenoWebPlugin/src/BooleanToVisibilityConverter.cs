/*
 * Maps a bool to Visibility for one-way bindings: true gives Visible and false gives Collapsed.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Quaneno.Web.Plugin
{
    internal class BooleanToVisibilityConverter : IValueConverter
    {
        #region Methods
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Visible is the fallback, so a null or non-bool value never hides the element.
            Visibility result = Visibility.Visible;
            if (value is bool)
            {
                result = (bool)value ? Visibility.Visible : Visibility.Collapsed;
            }
            return result;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Converting back yields null for every input.
            return null;
        }
        #endregion
    }
}
