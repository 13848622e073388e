using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Quaneno.CALVAVO.Core
{
    /// <summary>
    /// 單值轉換器
    /// </summary>
    /// <typeparam name="T">類型</typeparam>
    internal abstract class IValueConverters<T> : DependencyObject, IValueConverter
    {
        /// <summary>
        /// 默認值
        /// </summary>
        public object DefaultValue { protected internal get; set; }

        /// <summary>
        /// 單值轉換器
        /// </summary>
        /// <param name="defaultValue">默認值</param>
        protected IValueConverters(T defaultValue)
        {
            // Subclasses pass the value that is returned on every invalid or failed conversion.
            DefaultValue = defaultValue;
        }

        /// <summary>
        /// 單值轉換
        /// </summary>
        /// <param name="value">值</param>
        /// <param name="targetType">目標類型</param>
        /// <param name="parameter">參數</param>
        /// <param name="culture">語系</param>
        /// <returns>返回</returns>
        public abstract object Convert(object value, Type targetType, object parameter, CultureInfo culture);

        /// <summary>
        /// 單值回轉換
        /// </summary>
        /// <param name="value">值</param>
        /// <param name="targetType">目標類型</param>
        /// <param name="parameter">參數</param>
        /// <param name="culture">語系</param>
        /// <returns>返回</returns>
        public virtual object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Returns null, so a two-way binding pushes null back unless the method is overridden.
            return null;
        }

        /// <summary>
        /// 驗證值
        /// </summary>
        /// <param name="value">值</param>
        /// <returns>是否為有效值</returns>
        protected internal bool VerifyValue(object value)
        {
            // Both null and UnsetValue count as invalid; subclasses that check null again gain
            // nothing from it.
            if (value == null) { return false; }
            return value != DependencyProperty.UnsetValue;
        }
    }
}
