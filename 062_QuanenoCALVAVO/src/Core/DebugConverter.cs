using System;
using System.Windows.Data;

namespace Quaneno.CALVAVO.Core
{
    /// <summary>
    /// 除錯轉換器    
    /// </summary>
    /// <remarks>可進行中斷點配置</remarks>
    internal class DebugConverter : IValueConverter
    {
        /// <summary>
        /// 除錯轉換
        /// </summary>
        /// <param name="value">來源</param>
        /// <param name="targetType">目標類型</param>
        /// <param name="parameter">參數</param>
        /// <param name="culture">語系</param>
        /// <returns>值</returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // This passes the value through unchanged, so a breakpoint can be set here to inspect
            // binding values in both directions.
            return value;
        }

        /// <summary>
        /// 除錯回轉換
        /// </summary>
        /// <param name="value">來源</param>
        /// <param name="targetType">目標類型</param>
        /// <param name="parameter">參數</param>
        /// <param name="culture">語系</param>
        /// <returns>值</returns>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value;
        }
    }
}
