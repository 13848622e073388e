/*
 * Turns two bound doubles into a Visibility. The result is Visible only when the first is zero or
 * positive and the second is zero or negative, and Hidden otherwise, including for a wrong count,
 * unset values or any non-double such as a boxed int.
 */
using System;
using System.Globalization;
using System.Windows;

namespace Quaneno.Quick_IO.Core
{
    internal class DisplayDoubleVisibilityConverter : IMultiValueConverters<Visibility>
    {
        /// <summary>
        /// 创建 <see cref="DisplayDoubleVisibilityConverter"/> 的新实例
        /// </summary>
        public DisplayDoubleVisibilityConverter()
            : base(2, Visibility.Hidden)
        {
            return;
        }

        /// <summary>
        /// [IMultiValueConverters]获取转变后的值
        /// </summary>
        /// <param name="values">来源数据，0~1 double，最小/最大值</param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (!VerifyValues(values) || values[0].GetType() != typeof(double) || values[1].GetType() != typeof(double))
            {
                return DefaultValue;
            }

            double direction = (double)values[0];
            double minValue = (double)values[1];

            // Zero passes on both sides, so 0 and 0 show the element, while -1 and 0, or 0 and
            // 0.1, hide it.
            if (direction < 0 || minValue > 0)
            {
                return DefaultValue;
            }

            return Visibility.Visible;
        }
    }
}
