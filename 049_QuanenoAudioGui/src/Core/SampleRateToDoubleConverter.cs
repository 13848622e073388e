/*
 * Converts a boxed int sample rate in Hz to kHz as a double, e.g. 44100 becomes 44.1. Anything
 * else returns 0.0.
 */
using System;
using System.Globalization;

namespace Quaneno.Audio.Gui.Core
{
    /// <summary>
    /// SampleRateToDoubleConverter
    /// </summary>
    internal class SampleRateToDoubleConverter : IValueConverters
    {
        /// <summary>
        /// constructor
        /// </summary>
        public SampleRateToDoubleConverter() : base(0d)
        {
        }

        /// <summary>
        /// Convert
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!VerifyValue(value) || value?.GetType() != typeof(int)) return DefaultValue;

            try
            {
                // Dividing by 1000d keeps the fraction that integer division would drop.
                return (int)value / 1000d;
            }
            catch
            {
                return DefaultValue;
            }
        }
    }
}
