/*
 * Shows an element only when the bound pin type equals the PinType parameter. A null parameter, a
 * mismatch or a failed cast collapses it.
 */
using Quaneno.Bin.Core.Options;
using System;
using System.Globalization;
using System.Windows;

namespace Quaneno.QTone.Core
{
    internal class ModeSwitchToVisibilityConverter : IValueConverters
    {
        public ModeSwitchToVisibilityConverter()
            : base(Visibility.Collapsed) { }

        public override Object Convert(Object value, Type targetType,
                Object parameter, CultureInfo culture)
        {
            if (!VerifyValue(value)) return DefaultValue;

            try
            {
                if (value == null || parameter == null) return Visibility.Collapsed;
                // Both sides are unboxed as PinType, so a parameter that cannot be read as
                // PinType, such as a string, throws into the catch.
                return (PinType)value == (PinType)parameter ?
                    Visibility.Visible : Visibility.Collapsed;
            }
            catch { return DefaultValue; }
        }
    }
}
