/*
 * Turns a bound Boolean into a Visibility through the WPF BooleanToVisibilityConverter, first
 * inverting it when IsReversed is set. A non-Boolean value or a non-Visibility target gives
 * Collapsed.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;

namespace Quaneno.QTone.Core
{
    internal class QuanenoBooleanToVisibilityConverter : IValueConverters
    {
        public Boolean IsReversed { get; set; }

        public QuanenoBooleanToVisibilityConverter()
            : base(Visibility.Collapsed) { }

        public override Object Convert(Object value, System.Type targetType,
            Object parameter, System.Globalization.CultureInfo culture)
        {
            if (!VerifyValue(value)) return DefaultValue;
            if (value.GetType() != typeof(Boolean) || targetType != typeof(Visibility))
                return DefaultValue;

            Boolean result = (Boolean)value;
            if (IsReversed) result = !result;

            // Example: true with IsReversed set becomes false, which the built-in converter maps
            // to Collapsed.
            return new BooleanToVisibilityConverter().Convert(result, targetType, parameter, culture);
        }
    }
}
