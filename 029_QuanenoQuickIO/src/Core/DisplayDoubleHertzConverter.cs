/*
 * Formats the first of two bound doubles as text with one decimal place followed by Unit, and uses
 * the second double only as a gate. A wrong value count, an unset value or any non-double input
 * yields the empty default string, and so does a negative first value or a positive second value.
 */
using System;
using System.Globalization;
using System.Windows;

namespace Quaneno.Quick_IO.Core
{
    /// <summary>
    /// 根据显示的一个值将Double转换为"?Hz"格式字符串
    /// </summary>
    internal class DisplayDoubleHertzConverter : IMultiValueConverters<string>
    {
        /// <summary>
        /// 获取或设置单位
        /// </summary>
        public string Unit { get; set; } = string.Empty;

        /// <summary>
        /// 创建 <see cref="DisplayDoubleHertzConverter"/> 的新实例
        /// </summary>
        public DisplayDoubleHertzConverter()
            : base(2, string.Empty)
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

            double value = (double)values[0];
            double direction = (double)values[1];

            // Both conditions must pass for text to appear. With Unit "Hz", the values 440 and 0
            // give "440.0Hz", while 440 and 0.5 give the empty string.
            if (value < 0 || direction > 0)
            {
                return DefaultValue;
            }

            // string.Format without a provider uses the current thread culture, so the decimal
            // separator follows that culture and not the culture argument.
            return string.Format("{0:0.0}{1}", value, Unit);
        }
    }
}
