/*
 * Inverts a bound bool in both directions, so it can serve a two-way binding. Both directions
 * return true for null or any non-bool value, and Convert also sends unset values to true through
 * VerifyValue.
 */
using System;
using System.Globalization;

namespace Quaneno.Quick_IO.Core
{
    /// <summary>
    /// 讲布尔的否值转成布尔
    /// </summary>
    internal class NotBooleanConverter : IValueConverters<bool>
    {
        /// <summary>
        /// 创建 <see cref="NotBooleanConverter"/> 的新实例
        /// </summary>
        public NotBooleanConverter()
            : base(true)
        {
        }

        /// <summary>
        /// [IValueConverters]获取转变后的值
        /// </summary>
        /// <param name="value">来源数据，NotBoolean</param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // A nullable bool that holds a value boxes as a plain bool and passes the exact
                // type test, while a null one fails and gives true.
                if (!VerifyValue(value) || value == null || value.GetType() != typeof(bool))
                {
                    return DefaultValue;
                }

                return !(bool)value;
            }
            catch
            {
                return DefaultValue;
            }
        }

        /// <summary>
        /// [IValueConverters]获取逆类型转换后的值
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // UnsetValue is not a bool, so it also takes this branch even though VerifyValue
                // is not called here.
                if (value == null || value.GetType() != typeof(bool))
                {
                    return DefaultValue;
                }

                return !(bool)value;
            }
            catch
            {
                return DefaultValue;
            }
        }
    }
}
