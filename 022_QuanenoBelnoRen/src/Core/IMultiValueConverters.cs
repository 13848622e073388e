/*
 * Abstract base for multi-binding converters. A subclass passes the expected number of inputs and
 * a fallback value to the constructor, implements Convert, and calls VerifyValues before it reads
 * the array. ConvertBack returns null unless a subclass overrides it.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Globalization;

namespace Quaneno.BelnoRen.Core
{
    /// <summary>
    /// IMultiValueConverters 模仿MultiValueConverter
    /// </summary>
    abstract class IMultiValueConverters : IMultiValueConverter
    {
        #region 類別方法

        public abstract object Convert(object[] values, Type targetType, object parameter, CultureInfo culture);


        public virtual object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return null;
        }
        #endregion
        #region 屬性
        /// <summary>
        /// 長度
        /// </summary>
        protected internal int Length { get; }
        /// <summary>
        /// 預設值
        /// </summary>
        protected internal object DefaultValue { get; private set; }
        #endregion
        #region 建構子
        /// <summary>
        /// IMultiValueConverters
        /// </summary>
        /// <param name="length">長度</param>
        /// <param name="defaultValue">預設值</param>
        protected IMultiValueConverters(int length, object defaultValue)
        {
            Length = length;
            DefaultValue = defaultValue;
        }

        #endregion
        #region 類別方法
        /// <summary>
        /// VerifyValues
        /// </summary>
        /// <param name="values">數值陣列</param>
        protected internal bool VerifyValues(object[] values)
        {
            // 檢查
            if (values == null || values.Length != Length)
            {
                return false;
            }

            // A binding that has not resolved yet delivers the DependencyProperty.UnsetValue
            // singleton, so a reference comparison is enough to reject it.
            return values.All(t => t != DependencyProperty.UnsetValue);
        }

        #endregion
    }
}
