/*
 * Enables a tooltip only when the bound value is a non-empty string and the target is Boolean.
 * Null, unset, non-string values and other targets give false.
 */
using System;

namespace Quaneno.QTone.Core
{
    internal class FileNameToolTipIsEnabledConverter : IValueConverters
    {
        public FileNameToolTipIsEnabledConverter() : base(false) { }

        public override object Convert(Object value, Type targetType,
            Object parameter, System.Globalization.CultureInfo culture)
        {
            if (!VerifyValue(value)) return DefaultValue;

            if (value.GetType() != typeof(String) || targetType != typeof(Boolean))
                return DefaultValue;

            return !string.IsNullOrEmpty((String)value);
        }
    }
}
