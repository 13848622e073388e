/*
 * Abstract base for single-value converters. It derives from DependencyObject and keeps the
 * fallback value that subclasses return when VerifyValue rejects the input or the conversion
 * throws. ConvertBack returns null unless a subclass overrides it.
 */
using System.Windows;
using System.Windows.Data;
using System.Globalization;
using System;

namespace Quaneno.BelnoRen.Core
{
    /// <summary>
    /// IValueConverters 模仿ValueConverter
    /// </summary>
    abstract class IValueConverters : DependencyObject, IValueConverter
    {
        #region 類別方法

        public abstract object Convert(object value, Type targetType, object parameter, CultureInfo culture);
        public virtual object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
        #endregion
        #region 屬性
        /// <summary>
        /// 預設值
        /// </summary>
        protected internal object DefaultValue { get; private set; }
        #endregion
        #region 建構子
        /// <summary>
        /// IValueConverters
        /// </summary>
        /// <param name="defaultValue">預設值</param>
        protected IValueConverters(object defaultValue)
        {
            DefaultValue = defaultValue;
        }

        #endregion
        #region 類別方法
        /// <summary>
        /// VerifyValue
        /// </summary>
        /// <param name="value">數值</param>
        protected internal bool VerifyValue(object value)
        {
            // 檢查
            if (value == null)
            {
                return false;
            }

            // Besides null, the value is rejected when it is the DependencyProperty.UnsetValue
            // singleton, which a binding delivers before its source resolves.
            return ReferenceEquals(value, DependencyProperty.UnsetValue) == false;
        }
        #endregion
    }
}
