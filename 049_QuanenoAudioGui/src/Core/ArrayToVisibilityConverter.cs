/*
 * Converts a bound value to Visibility by testing whether it appears in the Array passed as the
 * converter parameter; IsReversed swaps which outcome shows the element.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;

namespace Quaneno.Audio.Gui.Core
{
    internal class ArrayToVisibilityConverter : IValueConverters
    {
        public Boolean IsReversed { get; set; }

        public ArrayToVisibilityConverter()
            : base(Visibility.Collapsed)
        {
        }

        public override Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            // A value that fails verification counts as not found, so the element is hidden unless
            // the converter is reversed.
            if (!this.VerifyValue(value)) return this.IsReversed ? Visibility.Visible : this.DefaultValue;
            try
            {
                Array array = parameter as Array;
                if (array == null) return !this.IsReversed ? this.DefaultValue : Visibility.Visible;
                // Contains compares boxed items with Equals, so an enum value matches an array of
                // that enum: Red in {Red, Blue} gives Visible, or DefaultValue when reversed.
                return array.Cast<Object>().Contains(value)
                           ? this.IsReversed ? this.DefaultValue : Visibility.Visible
                           : !this.IsReversed
                                 ? this.DefaultValue
                                 : Visibility.Visible;
            }
            catch
            {
                return !this.IsReversed ? this.DefaultValue : Visibility.Visible;
            }
        }
    }
}
