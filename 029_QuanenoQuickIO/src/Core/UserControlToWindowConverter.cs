/*
 * Finds the Window that hosts a bound element by calling Window.GetWindow. It returns null when
 * the value is unset, null or not a DependencyObject, or when the lookup throws.
 */
using System;
using System.Globalization;
using System.Windows;

namespace Quaneno.Quick_IO.Core
{
    /// <summary>
    /// 将UserControl转为Window
    /// </summary>
    internal class UserControlToWindowConverter : IValueConverters<Window>
    {
        /// <summary>
        /// 创建 <see cref="UserControlToWindowConverter" /> 的新实例
        /// </summary>
        public UserControlToWindowConverter()
            : base(null)
        {
        }

        /// <summary>
        /// [ValueConverters]获得类型转换后的值
        /// </summary>
        /// <param name="value">来源数据，UserControl</param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns>该UserControl所在的父窗口</returns>
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!VerifyValue(value))
            {
                return DefaultValue;
            }

            try
            {
                // GetWindow searches upward from the element for its hosting window, so an element
                // that is not yet placed in any window also gives null.
                return value is not DependencyObject obj ? DefaultValue : Window.GetWindow(obj);
            }
            catch
            {
                return DefaultValue;
            }
        }
    }
}
