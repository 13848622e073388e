using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace Quaneno.Quick_IO.Core
{
    /// <summary>
    /// 基础双或一对多绑定转换器
    /// </summary>
    /// <typeparam name="T"></typeparam>
    internal abstract class IMultiValueConverters<T> : DependencyObject, IMultiValueConverter
    {
        /// <summary>
        /// 创建 <see cref="IMultiValueConverters{T}" /> 的新实例
        /// </summary>
        /// <param name="length">绑定长度</param>
        /// <param name="defaultValue">设置默认值</param>
        protected IMultiValueConverters(int length, T defaultValue)
        {
            // Length is the exact binding count VerifyValues requires.
            Length = length;
            DefaultValue = defaultValue;
        }

        /// <summary>
        /// [IMultiValueConverters]获取转变后的值
        /// </summary>
        /// <param name="values">来源数据</param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public abstract object Convert(object[] values, Type targetType, object parameter, CultureInfo culture);

        /// <summary>
        /// [IMultiValueConverters]获取逆转变后的值
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetTypes"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public virtual object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // One-way: ConvertBack returns null unless a subclass overrides it.
            return null;
        }

        /// <summary>
        /// 获取类型转换器的绑定长度。
        /// </summary>
        protected internal int Length { get; }

        /// <summary>
        /// 获取或设置类型转换器的默认值。
        /// </summary>
        protected internal T DefaultValue { get; private set; }

        /// <summary>
        /// 确认多项绑定的数据的合理性
        /// </summary>
        /// <param name="values">IMultiValueConverters的数据</param>
        /// <returns>True>值有效，False>值无效</returns>
        protected internal bool VerifyValues(object[] values)
        {
            // A wrong count, not only too few, is rejected, so a binding with an extra entry fails
            // too.
            if (values == null || values.Length != Length)
            {
                return false;
            }
            else
            {
                // Any unset entry, for instance during load before a source resolves, rejects the
                // whole set; null entries pass here and must be type-checked by the caller.
                return !values.Any(t => t == DependencyProperty.UnsetValue);
            }
        }
    }

    /// <summary>
    /// 基础双向绑定转换器
    /// </summary>
    public abstract class IValueConverters<T> : DependencyObject, IValueConverter
    {
        /// <summary>
        /// 创建 <see cref="IValueConverters{T}" /> 的新实例
        /// </summary>
        /// <param name="defaultValue">设置的默认值</param>
        protected IValueConverters(T defaultValue)
        {
            DefaultValue = defaultValue;
        }

        /// <summary>
        /// [IValueConverters]获取转变后的值
        /// </summary>
        /// <param name="value">Value produced by the binding source.关键的数据处理</param>
        /// <param name="targetType">The type of the binding target property.需要转成的类型</param>
        /// <param name="parameter">这里通常用来标记自定义数据</param>
        /// <param name="culture">转换器的区域性。</param>
        /// <returns>A converted value. If the method returns null,用的是冗余的绑定</returns>
        public abstract object Convert(object value, Type targetType, object parameter, CultureInfo culture);

        /// <summary>
        /// 获取或设置类型转换器的默认值
        /// </summary>
        public object DefaultValue { protected internal get; set; }

        /// <summary>
        /// 对特定的转换器的逆值比较
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public virtual object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }

        /// <summary>
        /// 确认单项绑定的数据的合理性
        /// </summary>
        /// <param name="value">IValueConverters的数据</param>
        /// <returns>True>值有效，False>值无效</returns>
        protected internal bool VerifyValue(object value)
        {
            // Null and unset are both invalid.
            return value == null ? false : value != DependencyProperty.UnsetValue;
        }
    }
}
