/*
 * Converts a boxed int to a double and, on the way back, truncates a double to an int. A null,
 * unset or wrongly typed value gives the base default, a boxed double 0.0, in Convert, and a boxed
 * int 0 in ConvertBack.
 */
using System;
using System.Globalization;

namespace Quaneno.Quick_IO.Core
{
    /// <summary>
    /// 将Integer转成Double
    /// </summary>
    internal class IntegerToDoubleConverter : IValueConverters<double>
    {
        /// <summary>
        /// 创建 <see cref="IntegerToDoubleConverter"/> 的新实例
        /// </summary>
        public IntegerToDoubleConverter()
            : base(0)
        {
        }

        /// <summary>
        /// [IValueConverters]获取转变后的值
        /// </summary>
        /// <param name="value">来源数据，Integer</param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns>ShortArray转换的点和Integer转换的可见性的Collection</returns>
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // The type test is exact, so a boxed long or short is treated as invalid and gives
                // 0.0.
                if (!VerifyValue(value) || value == null || value.GetType() != typeof(int))
                {
                    return DefaultValue;
                }

                return (double)(int)value;
            }
            catch
            {
                return DefaultValue;
            }
        }

        /// <summary>
        /// [IValueConverters]获取逆转变后的值
        /// </summary>
        /// <param name="value">来源数据，Double</param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns>ShortArray转换的点和Integer转换的可见性的Collection</returns>
        public override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                if (!VerifyValue(value) || value.GetType() != typeof(double))
                {
                    return 0;
                }
                // The cast drops the fraction toward zero, so 2.9 becomes 2 and -2.9 becomes -2,
                // and a fractional entry is never rounded up.
                return (int)(double)value;
            }
            catch
            {
                return 0;
            }
        }
    }
}
