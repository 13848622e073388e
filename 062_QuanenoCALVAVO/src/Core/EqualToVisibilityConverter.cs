/*
 * Shows an element when the bound value equals the converter parameter by the value's own Equals.
 * Otherwise it hides the element with Collapsed or with the configured FailVisibility.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;

namespace Quaneno.CALVAVO.Core
{
    /// <summary>
    /// 判斷元素使否等於轉顯示轉換器    
    /// </summary>
    internal class EqualToVisibilityConverter : IValueConverters<Visibility>
    {
        /// <summary>
        /// 獲取或設定失敗時可視化選項
        /// </summary>
        public Visibility FailVisibility { get; set; } = Visibility.Collapsed;

        /// <summary>
        /// 判斷元素是否等於轉顯示轉換器
        /// </summary>
        public EqualToVisibilityConverter() : base(Visibility.Collapsed)
        {

        }

        /// <summary>
        /// 判斷值是否等於參數轉顯示
        /// </summary>
        /// <param name="value">值</param>
        /// <param name="targetType">目標類型</param>
        /// <param name="parameter">參數傳遞</param>
        /// <param name="culture">語系</param>
        /// <returns>顯示</returns>
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!VerifyValue(value) || value == null || parameter == null) { return DefaultValue; }
            // Equals compares the boxed value with the parameter, so a value of another type, such
            // as an enum against a string, gives false and the hidden result.
            object result = new BooleanToVisibilityConverter().Convert(value.Equals(parameter), targetType, parameter, culture);
            // When FailVisibility is left at Collapsed, the standard result passes straight
            // through. When it is set to Hidden, a false comparison yields Hidden instead.
            if (FailVisibility == Visibility.Collapsed) { return result; }
            if (!result.Equals(Visibility.Collapsed)) { return result; }
            return FailVisibility;
        }
    }
}
