/*
 * Colours a sync status: a true bool gives a blue brush, while false, a non-bool, or a value
 * VerifyValue rejects gives the default Settings.ElementFontBrush.
 */
using Quaneno.Quick_IO.Gui;
using System;
using System.Globalization;
using System.Windows.Media;

namespace Quaneno.Quick_IO.Core
{
    internal class SyncStatusToBrushConverter : IValueConverters<SolidColorBrush>
    {
        public SyncStatusToBrushConverter() : base(Settings.ElementFontBrush)
        {

        }

        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                if (!VerifyValue(value) || value == null || value.GetType() != typeof(bool))
                {
                    return DefaultValue;
                }

                return (bool)value ? Brushes.Blue : DefaultValue;
            }
            catch
            {
                return DefaultValue;
            }
        }
    }
}
