/*
 * Maps PatchSettingType to a Boolean and back. Setting is true and every other value is false;
 * ConvertBack returns Setting for true and Patch for false.
 */
using Quaneno.Core;
using System;
using System.Globalization;

namespace Quaneno.QTone.Core
{
    internal class PatchSettingTypeToBooleanConverter : IValueConverters
    {
        public PatchSettingTypeToBooleanConverter() : base(false) { }

        public override Object Convert(Object value, Type targetType,
            Object parameter, CultureInfo culture)
        {
            if (!VerifyValue(value)) return DefaultValue;
            if (!value.GetType().IsEnum || targetType != typeof(Boolean))
                return DefaultValue;

            return (PatchSettingType)value == PatchSettingType.Setting ? true : false;
        }

        public override Object ConvertBack(Object value, Type targetType,
            Object parameter, CultureInfo culture)
        {
            if (!VerifyValue(value)) return DefaultValue;
            // ConvertBack needs an enum target type and a Boolean value; otherwise it returns the
            // Boolean fallback false rather than an enum value.
            if (!targetType.IsEnum || value.GetType() != typeof(Boolean))
                return DefaultValue;

            return (Boolean)value == true ? PatchSettingType.Setting : PatchSettingType.Patch;
        }
    }
}
