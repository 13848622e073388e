using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Quaneno.CALVAVO.Core
{
    /// <summary>
    /// 單選按鈕/值轉換器    
    /// </summary>
    internal class RadioButtonToValueConverter : IValueConverters<bool>
    {
        /// <summary>
        /// 單選按鈕/值轉換器
        /// </summary>
        public RadioButtonToValueConverter() : base(false)
        {
        }

        /// <summary>
        /// 單選按鈕回轉值
        /// </summary>
        /// <param name="value">是否已選取</param>
        /// <param name="targetType">目標類型</param>
        /// <param name="parameter">參數</param>
        /// <param name="culture">語系</param>
        /// <returns>目標類型</returns>
        public override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Returning DefaultValue (false) hands a bool back to the source on bad input.
            if (!VerifyValue(value) || value.GetType() != typeof(bool)) { return DefaultValue; }
            // An unchecked button returns Binding.DoNothing, so the source is not set to that button's value.
            if (!value.Equals(true)) { return Binding.DoNothing; }
            return parameter;
        }

        /// <summary>
        /// 單選按鈕轉值
        /// </summary>
        /// <param name="value">值</param>
        /// <param name="targetType">目標類型</param>
        /// <param name="parameter">參數</param>
        /// <param name="culture">語系</param>
        /// <returns>是否已選取</returns>
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!VerifyValue(value)) { return DefaultValue; }
            // The button is checked when the bound value equals its parameter.
            try { return value.Equals(parameter); } catch { return DefaultValue; }                 
        }
    }
}
