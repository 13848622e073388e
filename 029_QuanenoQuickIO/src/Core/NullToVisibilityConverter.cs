/*
 * Returns Visible whenever VerifyValue accepts the bound value, and otherwise Hidden, which keeps
 * the element's layout space.
 */
using System;
using System.Globalization;
using System.Windows;

namespace Quaneno.Quick_IO.Core
{
    internal class NullToVisibilityConverter : IValueConverters<Visibility>
    {
        public NullToVisibilityConverter() : base(Visibility.Hidden)
        {

        }

        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture) => VerifyValue(value) ? (object)Visibility.Visible : DefaultValue;
    }
}
