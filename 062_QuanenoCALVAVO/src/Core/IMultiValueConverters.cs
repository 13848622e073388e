using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace Quaneno.CALVAVO.Core
{
    /// <summary>
    /// 多值轉換器
    /// </summary>
    /// <typeparam name="T">類型</typeparam>
    internal abstract class IMultiValueConverters<T> : DependencyObject, IMultiValueConverter
    {
        /// <summary>
        /// 長度
        /// </summary>
        protected internal int Length { get; }
        /// <summary>
        /// 默認值
        /// </summary>
        protected internal object DefaultValue { get; private set; }        

        /// <summary>
        /// 多值轉換器
        /// </summary>
        /// <param name="length">長度</param>
        /// <param name="defaultValue">默認值</param>
        protected IMultiValueConverters(int length, T defaultValue) 
        {
            // Length is the exact count of bound values that VerifyValues will accept.
            Length = length;
            DefaultValue = defaultValue;
        }

        /// <summary>
        /// 多值轉換
        /// </summary>
        /// <param name="values">值</param>
        /// <param name="targetType">目標類型</param>
        /// <param name="parameter">參數</param>
        /// <param name="culture">語系</param>
        /// <returns>返回</returns>
        public abstract object Convert(object[] values, Type targetType, object parameter, CultureInfo culture);

        /// <summary>
        /// 多值回轉換
        /// </summary>
        /// <param name="value">值</param>
        /// <param name="targetTypes">目標類型陣列</param>
        /// <param name="parameter">參數</param>
        /// <param name="culture">語系</param>
        /// <returns>返回</returns>
        public virtual object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // Returns null, so these converters work one way only.
            return null;
        }

        /// <summary>
        /// 驗證值陣列
        /// </summary>
        /// <param name="values">值陣列</param>
        /// <returns>是否為有效值</returns>
        protected internal bool VerifyValues(object[] values) 
        {
            // A wrong count or any unresolved (UnsetValue) binding makes the whole set invalid.
            if (values == null || values.Length != Length) { return false; }
            return values.All(t => t != DependencyProperty.UnsetValue);
        }
    }
}
