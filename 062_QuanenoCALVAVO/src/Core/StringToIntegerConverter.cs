using System;
using System.Globalization;
using Quaneno.Core;

namespace Quaneno.CALVAVO.Core
{
    /// <summary>
    /// 字串轉整數轉換器
    /// </summary>
    internal class StringToIntegerConverter : IValueConverters<int>
    {
        /// <summary>
        /// 字串轉整數轉換器
        /// </summary>
        public StringToIntegerConverter() : base(0)
        {
            
        }

        /// <summary>
        /// 字串轉整數
        /// </summary>
        /// <param name="value">目標值</param>
        /// <param name="targetType">目標類型</param>
        /// <param name="parameter">參數</param>
        /// <param name="culture">語系</param>
        /// <returns>返回原值</returns>
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Values pass through unchanged; only the back conversion parses text.
            return value;
        }

        /// <summary>
        /// 字串轉整數回轉換
        /// </summary>
        /// <param name="value">字串</param>
        /// <param name="targetType">目標類型</param>
        /// <param name="parameter">參數</param>
        /// <param name="culture">語系</param>
        /// <returns>整數</returns>
        public override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // Anything that is not a string becomes 0.
                if (!VerifyValue(value) || value == null || value.GetType() != typeof(string)) { return DefaultValue; }
                int result;
                // Text that cannot be parsed returns 0, so the source receives 0 rather than
                // keeping its old value.
                if(StringUtils.TryParseInteger((string)value, out result, 1024)) { return result; }
                return DefaultValue;
            }
            catch { return DefaultValue; }
        }
    }
}
