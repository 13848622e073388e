/*
 * Turns text typed into an editor into an int within the inclusive range MinValue to MaxValue,
 * which is 0 to 1000 by default. The forward direction passes the source value through unchanged.
 * In ConvertBack, every rejected input, whether unset, non-string, unparsable or out of range,
 * becomes 0, the base default.
 */
using System;
using System.Globalization;
using Quaneno.Core;

namespace Quaneno.Quick_IO.Core
{
    /// <summary>
    /// 将文本转成Integer
    /// </summary>
    internal class StringToIntegerConverter : IValueConverters<int>
    {
        /// <summary>
        /// 获取或设置最小值
        /// </summary>
        public int MinValue { protected get; set; }

        /// <summary>
        /// 获取或设置最大值
        /// </summary>
        public int MaxValue { protected get; set; } = 1000;

        /// <summary>
        /// 创建 <see cref="StringToIntegerConverter"/> 的新实例
        /// </summary>
        public StringToIntegerConverter()
            : base(0)
        {
        }

        /// <summary>
        /// [IValueConverters]获取转变后的值
        /// </summary>
        /// <param name="value">来源数据，String</param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns>双向绑定设计，不做处理，借此处理Integer给编辑文本框</returns>
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }

        /// <summary>
        /// [IValueConverters]获取转变后的值
        /// </summary>
        /// <param name="value">来源数据，String</param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns>将字符串转换成int</returns>
        public override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // The value must be exactly a string, so a boxed int pushed back from the target
                // is rejected as well.
                if (!VerifyValue(value) || value == null || value.GetType() != typeof(string))
                {
                    return DefaultValue;
                }

                // 尝试转换成Integer，在范围内则返回该值，否则返回默认值
                if (StringUtils.TryParseInteger(value as string, out int length))
                {
                    // Both bounds are inclusive, so with the default range "1000" gives 1000,
                    // while "1001" and "-5" give 0.
                    return length >= MinValue && length <= MaxValue ? length : DefaultValue;
                }
                else
                {
                    // Text that StringUtils.TryParseInteger reports as unparsable gives 0 whatever
                    // the range is set to.
                    return DefaultValue;
                }
            }
            catch
            {
                return DefaultValue;
            }
        }
    }
}
