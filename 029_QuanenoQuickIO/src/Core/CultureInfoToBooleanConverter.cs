/*
 * Turns the current CultureInfo into a check state for a language menu item. The result is true
 * only when the enum parameter names the language matched by the culture's name. A failed check, a
 * non-enum parameter or any exception gives false.
 */
using System;
using System.Dynamic;
using System.Globalization;
using System.Windows.Controls;

namespace Quaneno.Quick_IO.Core
{
    /// <summary>
    /// 區域化檢查選項轉換器
    /// </summary>
    internal class CultureInfoToBooleanConverter : IValueConverters<Boolean>
    {
        public CultureInfoToBooleanConverter() : base(false)
        {
        }

        #region override function
        public override Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            if (VerifyValue(value) is false)
            {
                return DefaultValue;
            }
            try
            {
                var cultureInfo = (CultureInfo)value;
                if (parameter.GetType().IsEnum is false)
                {
                    return DefaultValue;
                }
                // Only "zh-TW" and "zh-CN" select the Chinese items. Every other name, such as
                // "ja-JP", falls to the default branch and checks the English item.
                switch (cultureInfo.Name)
                {
                    case "en-US":
                    default:
                        return (MenuItemType)parameter == MenuItemType.English;

                    case "zh-TW":
                        return (MenuItemType)parameter == MenuItemType.TraditionalChinese;

                    case "zh-CN":
                        return (MenuItemType)parameter == MenuItemType.SimplifiedChinese;
                }
            }
            catch
            {
                return DefaultValue;
            }
        }
        #endregion override function
    }
}
