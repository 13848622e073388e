/*
 * Tests a MenuItemType parameter against the bound culture. It returns true only when the
 * parameter is the one entry for that culture's language, so for any culture exactly one value
 * yields true.
 */
using System;
using System.Globalization;

namespace Quaneno.QTone.Core
{
    internal class CultureInfoToBooleanConverter : IValueConverters
    {
        public CultureInfoToBooleanConverter() : base(false) { }

        public override object Convert(object value, Type targetType,
            object parameter, System.Globalization.CultureInfo culture)
        {
            if (!VerifyValue(value)) return DefaultValue;

            try
            {
                CultureInfo cultureInfo = (CultureInfo)value;
                if (!parameter.GetType().IsEnum) return DefaultValue;
                // zh-TW maps to TraditionalChinese, zh-CN to SimplifiedChinese, and any other
                // culture name to English. A null parameter or a failed cast throws inside the try
                // and yields false.
                return cultureInfo.Name == "zh-TW" ? (MenuItemType)parameter == MenuItemType.TraditionalChinese :
                   cultureInfo.Name == "zh-CN" ? (MenuItemType)parameter == MenuItemType.SimplifiedChinese :
                   (MenuItemType)parameter == MenuItemType.English;
            }
            catch { return DefaultValue; }
        }
    }
}
