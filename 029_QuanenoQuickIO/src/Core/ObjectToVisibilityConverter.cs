/*
 * Shows an element only while its bound value equals the converter parameter. A different value, a
 * null one, or one VerifyValue rejects all give Collapsed, which also frees the element's layout
 * space.
 */
using System;
using System.Globalization;
using System.Windows;

namespace Quaneno.Quick_IO.Core
{
    internal class ObjectToVisibilityConverter : IValueConverters<Visibility>
    {
        public ObjectToVisibilityConverter() : base(Visibility.Collapsed)
        {

        }

        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (VerifyValue(value) && value != null)
            {
                return value.Equals(parameter) ? Visibility.Visible : Visibility.Collapsed;
            }

            return DefaultValue;
        }
    }
}
