/*
 * Converts a boolean binding into a group box border brush: true gives Settings.ErrorBrush and
 * false gives Settings.BorderBrushBrush. Null, non-boolean input, input rejected by VerifyValue
 * and any exception during conversion all return the default, which is the normal border brush.
 */
using Quaneno.Quick_IO.Gui;
using System;
using System.Globalization;

namespace Quaneno.Quick_IO.Core
{
    internal class BooleanToGroupBoxBorderBrush : IValueConverters<System.Windows.Media.SolidColorBrush>
    {

        public BooleanToGroupBoxBorderBrush() : base(Settings.BorderBrushBrush)
        {

        }

        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // The exact type check means only a boxed bool gets past this point, so the cast
                // below cannot fail.
                if (!VerifyValue(value) || value is null || value.GetType() != typeof(bool))
                    return DefaultValue;
                return (bool)value ? Settings.ErrorBrush : Settings.BorderBrushBrush;
            }
            catch
            {
                return DefaultValue;
            }
        }
    }
}
