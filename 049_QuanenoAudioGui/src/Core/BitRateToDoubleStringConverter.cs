/*
 * Turns a bit rate held as a long into text in thousands with one decimal, for example 128000 →
 * "128.0". Zero or a value that is not a long gives DefaultValue.
 */
using System;
using System.Globalization;

namespace Quaneno.Audio.Gui.Core
{
    /// <summary>
    /// Bit Rate to Double String Converter
    /// </summary>
    internal class BitRateToDoubleStringConverter : IValueConverters
    {
        public BitRateToDoubleStringConverter() : base(string.Empty) { }

        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!VerifyValue(value) || value?.GetType() != typeof(long))
                return DefaultValue;

            try
            {
                long longValue = (long)value;

                // A value of 0 is shown as DefaultValue rather than "0.0". The format follows the
                // current culture, not the culture argument.
                return longValue == 0 ? DefaultValue : String.Format("{0:0.0}", longValue / 1000D);
            }
            catch
            {
                return DefaultValue;
            }
        }
    }
}
