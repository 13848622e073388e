/*
 * Returns true when the bound int sample rate is outside 1 to 48000 or the bound bool flag is set,
 * and false otherwise or on wrong input. Example: 96000 gives true; 44100 with the flag false
 * gives false.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;

namespace Quaneno.Audio.Gui.Core
{
    /// <summary>
    /// SampleRateToForegroundConverter
    /// </summary>
    internal class SampleRateToForegroundConverter : IMultiValueConverters
    {
        /// <summary>
        /// constructor
        /// </summary>
        public SampleRateToForegroundConverter() : base(2, false)
        {
        }

        /// <summary>
        /// Convert
        /// </summary>
        /// <param name="values"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                if (!VerifyValues(values) || values[0]?.GetType() != typeof(int) || values[1]?.GetType() != typeof(bool)) return DefaultValue;

                var value = (int)values[0];

                var isChange = (bool)values[1];

                // Both ends are inclusive, so 1 and 48000 count as in range.
                return value < 1 || value > 48000 || isChange;
            }
            catch
            {
                return DefaultValue;
            }
        }
    }
}
