/*
 * Returns the Window that hosts the bound element, found with Window.GetWindow. Values that are
 * not a DependencyObject, values that VerifyValue rejects and exceptions all give null, and
 * GetWindow itself returns null for an element outside any window.
 */
using System.Windows;

namespace Quaneno.SpiEncoder.Core
{
    class UserControlToWindowConverter : IValueConverters
    {
        public UserControlToWindowConverter() : base(null)
        {

        }

        public override object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (VerifyValue(value) == false)
            {
                return DefaultValue;
            }
            try
            {
                return value is DependencyObject dependency ? Window.GetWindow(dependency) : DefaultValue;
            }
            catch
            {
                return DefaultValue;
            }
        }
    }
}
