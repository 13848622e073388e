/*
 * Turns a bound Boolean into a scroll bar visibility. True shows the bar automatically when
 * content overflows; false, null or an unset value hides it.
 */
using System;
using System.Globalization;
using System.Windows.Controls;

namespace Quaneno.QTone.Core
{
    internal class BooleanToScrollBarVisibilityConverter : IValueConverters
    {
        public BooleanToScrollBarVisibilityConverter()
            : base(ScrollBarVisibility.Hidden) { }

        public override Object Convert(Object value, Type targetType,
            Object parameter, CultureInfo culture)
        {
            if (!VerifyValue(value)) return DefaultValue;
            return (Boolean)value ? ScrollBarVisibility.Auto : ScrollBarVisibility.Hidden;
        }
    }
}
