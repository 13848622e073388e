/*
 * Shows an element when the bound switch type is None, or when it is anything else if IsReversed
 * is set, through the WPF BooleanToVisibilityConverter. The wrong value or target type gives
 * Collapsed.
 */
using Quaneno.Bin.Core.Options;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;

namespace Quaneno.QTone.Core
{
    internal class SwitchTypeToVisibilityConverter : IValueConverters
    {
        public Boolean IsReversed { get; set; }

        public SwitchTypeToVisibilityConverter()
            : base(Visibility.Collapsed) { }

        public override Object Convert(Object value, Type targetType,
            Object parameter, CultureInfo culture)
        {
            if (!VerifyValue(value)) return DefaultValue;
            if (value.GetType() != typeof(SwitchType) || targetType != typeof(Visibility))
                return DefaultValue;

            // Example: SwitchType.Normal with IsReversed set gives true, so the element is
            // Visible.
            Boolean result = (SwitchType)value == SwitchType.None;
            if (IsReversed) result = !result;

            return new BooleanToVisibilityConverter().Convert(result, targetType, parameter, culture);
        }
    }
}
