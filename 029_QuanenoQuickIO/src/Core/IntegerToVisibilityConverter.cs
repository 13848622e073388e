/*
 * Maps a bound int to Visible when it is non-zero and to Hidden when it is zero. Null, unset or
 * any non-int value also gives Hidden, so the element keeps its layout space instead of
 * collapsing.
 */
using System;
using System.Globalization;
using System.Windows;

namespace Quaneno.Quick_IO.Core
{
    /// <summary>
    /// 将Integer转成可见性
    /// </summary>
    internal class IntegerToVisibilityConverter : IValueConverters<Visibility>
    {
        /// <summary>
        /// 创建 <see cref="IntegerToVisibilityConverter"/> 的新实例
        /// </summary>
        public IntegerToVisibilityConverter()
            : base(Visibility.Hidden)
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
                if (!VerifyValue(value) || value == null || value.GetType() != typeof(int))
                {
                    return DefaultValue;
                }
                // Negative values count as non-zero, so -1 shows the element just as 1 does.
                return (int)value != 0 ? Visibility.Visible : Visibility.Hidden;
            }
            catch
            {
                return DefaultValue;
            }
        }
    }
}
