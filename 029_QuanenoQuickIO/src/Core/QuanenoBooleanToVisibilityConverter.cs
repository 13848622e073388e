/*
 * Turns a bound bool into Visible or Collapsed by passing it, inverted when IsReversed is set, to
 * WPF's BooleanToVisibilityConverter. Null, unset or non-bool input gives Collapsed.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;

namespace Quaneno.Quick_IO.Core
{
    /// <summary>
    /// 将Boolean值转成Visibility
    /// </summary>
    internal class QuanenoBooleanToVisibilityConverter : IValueConverters<Visibility>
    {
        /// <summary>
        /// 获取或设置设置隐藏值
        /// </summary>
        public bool IsReversed { get; set; }

        /// <summary>
        /// 创建 <see cref="QuanenoBooleanToVisibilityConverter"/> 的新实例
        /// </summary>
        public QuanenoBooleanToVisibilityConverter()
            : base(Visibility.Collapsed)
        {
        }

        /// <summary>
        /// [IValueConverters]获取转变后的值
        /// </summary>
        /// <param name="value">来源数据，Boolean</param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!VerifyValue(value) || value == null || value.GetType() != typeof(bool))
            {
                return DefaultValue;
            }

            bool visible = (bool)value;

            // With IsReversed set, true gives Collapsed and false gives Visible.
            if (IsReversed)
            {
                visible = !visible;
            }

            // The built-in converter maps true to Visible and false to Collapsed, so the default
            // agrees with the false case. A new instance is created on every call.
            return new BooleanToVisibilityConverter().Convert(visible, targetType, parameter, culture);
        }
    }
}
