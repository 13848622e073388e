/*
 * Inverts a bound Visibility: Visible becomes Hidden, and Hidden or Collapsed becomes Visible.
 */
using System;
using System.Windows;

namespace Quaneno.QTone.Core
{
    internal class NotProjectStatusConverter : IValueConverters
    {
        public NotProjectStatusConverter() : base(Visibility.Hidden) { }

        public override object Convert(Object value, Type targetType,
            Object parameter, System.Globalization.CultureInfo culture)
        {
            if (!VerifyValue(value)) return DefaultValue;

            try
            {
                // A value of another type, such as a string, makes the cast throw, and the catch
                // returns Hidden.
                return ((Byte)((Visibility)value) == (Byte)Visibility.Visible)
                    ? Visibility.Hidden : Visibility.Visible;
            }
            catch { return DefaultValue; }
        }
    }
}
