/*
 * Value converter that turns a duration in seconds (a double) into text of the form m:ss.fff, or
 * h:mm:ss.fff once it reaches an hour; ConvertBack is unsupported.
 */
using System;
using System.Windows.Data;

namespace Mp3Like.Converter
{
    public class DurationConvert : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            double time = (Double)value;
            // Values within 1e-8 of zero print as zero, and NaN gets a placeholder pattern.
            if (Math.Abs(time - 0) < 0.00000001)
                return "0:00.000";
            if (Double.IsNaN(time))
                return "?:??.???";
            // Works in rounded whole milliseconds: 3725.25 s gives 3725250, so ms 250, hour 1, min
            // 2 and second 5, printed "1:02:05.250".
            time *= 1000;
            int millisecond = System.Convert.ToInt32(time) % 1000;//剩余几毫秒
            int second = System.Convert.ToInt32(time) / 1000;//??秒
            int hour = second / 3600;
            int min = (second - hour * 3600) / 60;
            second -= ((hour * 3600) + (min * 60));
            // There are three layouts: one with hours, one without, and a fixed 0:00.001 for a
            // value that passed the zero check yet rounds to 0 ms.
            if (hour != 0)
            {
                return string.Format("{0}:{1:D2}:{2:D2}.{3:D3}", hour, min, second, millisecond);
            }
            else if (min != 0 || second != 0 || millisecond != 0)
            {
                return string.Format("{0}:{1:D2}.{2:D3}", min, second, millisecond);
            }
            else
                return string.Format("{0}:{1:D2}.{2:D3}", min, second, 1);
        }

        /// <summary>
        /// 反转换方法，供转换器在双向绑定中使用
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object ConvertBack(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
