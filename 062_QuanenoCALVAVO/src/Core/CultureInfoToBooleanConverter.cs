/*
 * Tells a language menu item whether it matches the culture bound as value. The culture's name
 * picks one of three language MenuItemType values, and the result is true only when the enum
 * passed as parameter is that one.
 */
using System;
using System.Globalization;

namespace Quaneno.CALVAVO.Core
{
    /// <summary>
    /// 語系資訊轉布林值轉換器
    /// </summary>
    internal class CultureInfoToBooleanConverter : IValueConverters<bool>
    {
        /// <summary>
        /// 語系資訊轉布林值轉換器
        /// </summary>
        public CultureInfoToBooleanConverter()  : base(false)
        {

        }

        /// <summary>
        /// 語系資訊轉布林值轉換
        /// </summary>
        /// <param name="value">語系資訊</param>
        /// <param name="targetType">目標類型</param>
        /// <param name="parameter">指定語系別名稱</param>
        /// <param name="culture">語系</param>
        /// <returns>是否是目標語系</returns>
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!VerifyValue(value)) { return DefaultValue; }
            try 
            {
                CultureInfo temp = (CultureInfo)value;
                // A null parameter throws here, and like a value that is not a CultureInfo, it
                // ends in the catch with false.
                if (!parameter.GetType().IsEnum) { return DefaultValue; }
                switch (temp.Name)
                {
                    case "en-US":
                        return (MenuItemType)parameter == MenuItemType.English;
                    case "zh-TW":
                        return (MenuItemType)parameter == MenuItemType.TraditionalChinese;
                    case "zh-CN":
                        return (MenuItemType)parameter == MenuItemType.SimplifiedChinese;
                    // Any other culture name counts as English, so for "ja-JP" only the English
                    // item reports true.
                    default:
                        return (MenuItemType)parameter == MenuItemType.English;
                }                
            } 
            catch { return DefaultValue; }
        }
    }
}
