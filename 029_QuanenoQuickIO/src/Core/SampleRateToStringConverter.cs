/*
 * Builds the rate text for a view from three bound values: a ViewType, a sample rate and a time
 * length. The frequency analysis view shows the sample rate unchanged. Other views show the rate
 * times 1000 divided by the time length, rounded to a whole number. A wrong value, a time length
 * of zero or less, or an exception gives the empty default.
 */
using System;
using System.Globalization;

namespace Quaneno.Quick_IO.Core
{
    /// <summary>
    /// 采样率转显示文本转换器
    /// </summary>
    internal class SampleRateToStringConverter : IMultiValueConverters<string>
    {
        /// <summary>
        /// 创建 <see cref="SampleRateToStringConverter" /> 的新实例
        /// </summary>
        public SampleRateToStringConverter()
            : base(3, string.Empty)
        {
        }

        /// <summary>
        /// [IMultiValueConverters]获取转变后的值
        /// </summary>
        /// <param name="values">来源数据，IEnumerable<int>和需要控件的double值和最大值</param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                if (!VerifyValues(values))
                {
                    return DefaultValue;
                }

                // The enum check runs before the exact ViewType test, so a non-enum first value is
                // rejected early; both paths return the empty default.
                if (!values[0].GetType().IsEnum)
                {
                    return DefaultValue;
                }

                if (values[0].GetType() != typeof(ViewType) || values[1].GetType() != typeof(int) || values[2].GetType() != typeof(int))
                {
                    return DefaultValue;
                }

                ViewType viewType = (ViewType)values[0];
                int sampleRate = (int)values[1];
                int timeLength = (int)values[2];

                if (timeLength <= 0)
                {
                    //从1开始计数，除以0的报错
                    return DefaultValue;
                }

                // For example, 44100 with a length of 300 gives 44100 / 300 * 1000 = 147000, while
                // in the frequency analysis view 48000 stays 48000. Midpoint values round away
                // from zero, so 2.5 becomes 3.
                return string.Format("{0}", viewType == ViewType.FrequencyAnalysis ? sampleRate : Math.Round(sampleRate * 1.0 / timeLength * 1000, MidpointRounding.AwayFromZero));
            }
            catch
            {
                return DefaultValue;
            }
        }
    }
}
