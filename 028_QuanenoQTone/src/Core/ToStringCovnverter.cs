/*
 * Returns the bound value's ToString text, or an empty string for null or an unset value, so any
 * object can feed a text property.
 */
using System;
using System.Globalization;

namespace Quaneno.QTone.Core
{
    // Content="{Binding   Converter={converter:ToStringCovnverter}}"
    internal class ToStringCovnverter : IValueConverters
    {
        public ToStringCovnverter() : base(String.Empty) { }

        public override object Convert(Object value, Type targetType,
            Object parameter, CultureInfo culture)
        {
            if (!VerifyValue(value)) return DefaultValue;
            return value.ToString();
        }
    }
}
