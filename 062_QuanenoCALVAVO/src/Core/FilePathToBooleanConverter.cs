using System;
using System.Globalization;

namespace Quaneno.CALVAVO.Core
{
    /// <summary>
    /// 檔案路徑/布林值轉換器    
    /// </summary>
    internal class FilePathToBooleanConverter : IValueConverters<bool>
    {
        /// <summary>
        /// 檔案路徑/布林值轉換器
        /// </summary>
        public FilePathToBooleanConverter() : base(false)
        {

        }

        /// <summary>
        /// 顯示文件路徑
        /// </summary>
        /// <param name="value">文件路徑</param>
        /// <param name="targetType">目標類型</param>
        /// <param name="parameter">參數</param>
        /// <param name="culture">語系</param>
        /// <returns>顯示</returns>
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {           
            // Null or unset gives false; any non-string value also gives false, because the "as"
            // cast returns null.
            if (!VerifyValue(value)) { return DefaultValue; }
            return !string.IsNullOrEmpty(value as string); 
        }
    }
}
