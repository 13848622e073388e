/*
 * Links a Boolean to one enum value. Convert reports whether the bound value equals the enum
 * parameter, and ConvertBack writes the parameter to the source only when the Boolean becomes
 * true.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Quaneno.QTone.Core
{
    internal class EnumTypeToBooleanConverter : IValueConverters
    {
        public EnumTypeToBooleanConverter() : base(false) { }

        public override object Convert(Object value, Type targetType,
            Object parameter, CultureInfo culture)
        {
            if (!VerifyValue(value)) return DefaultValue;

            // This cast is outside the try, so a non-enum parameter is not turned into false.
            Enum p = (Enum)parameter;

            try { return object.Equals(p, value); }
            catch { return DefaultValue; }
        }

        public override Object ConvertBack(Object value, Type targetType,
            Object parameter, CultureInfo culture)
        {
            try
            {
                Enum p = (Enum)parameter;
                // Binding.DoNothing on false leaves the source alone, so clearing one control does
                // not overwrite a value set through another.
                return (Boolean)value == false ? Binding.DoNothing : p;
            }
            catch { return Binding.DoNothing; }
        }
    }
}
