/*
 * One-way WPF converter that formats a millisecond count as m:ss.fff, or as h:mm:ss.fff once the
 * count reaches an hour. Zero, negative or non-int input yields 0:00.000.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Quaneno.Gui.UpdateableResource.Converter;

public class AudioDurationConvert : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        try
        {
            // Unboxing throws for anything but a boxed int, including null or a long, and the
            // catch turns that into the zero string.
            int totalMs = (int)value;
            if (totalMs <= 0)
            {
                return "0:00.000";
            }
            // Example: 3723456 gives 456 ms and 3723 s, so hour 1, minute 2, second 3, giving
            // "1:02:03.456".
            int millisecond = System.Convert.ToInt32(totalMs) % 1000;
            int totalSeconds = System.Convert.ToInt32(totalMs) / 1000;
            int hour = totalSeconds / 3600;
            int minute = (totalSeconds - hour * 3600) / 60;
            int second = totalSeconds - (hour * 3600 + minute * 60);
            return hour == 0
                ? $"{minute}:{second:D2}.{millisecond:D3}"
                : $"{hour}:{minute:D2}:{second:D2}.{millisecond:D3}";
        }
        catch (Exception)
        {
            return "0:00.000";
        }
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // Any two-way binding that writes back through this converter throws here.
        throw new NotSupportedException();
    }
}
