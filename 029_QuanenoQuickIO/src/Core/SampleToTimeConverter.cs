/*
 * Shows a sample position as seconds and converts typed seconds back into a sample position.
 * Convert reads the sample rate from values[0], the sample count from values[1] and the sample
 * text from values[3], and keeps the rate and count for ConvertBack. Until Convert has run once,
 * ConvertBack therefore computes with a rate of 0 and always yields "0".
 */
using Quaneno.Core;
using System;
using System.Globalization;
using System.Windows;

namespace Quaneno.Quick_IO.Core
{
    internal class SampleToTimeConverter : IMultiValueConverters<string>
    {
        protected int SampleRate { get; private set; }

        protected string Text { get; private set; }

        protected int SampleCount { get; private set; }

        public SampleToTimeConverter() : base(4, string.Empty)
        {

        }

        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                if (!VerifyValues(values) || values[3].GetType() != typeof(string) || values[0].GetType() != typeof(int) || values[1].GetType() != typeof(int) || values[2].GetType() != typeof(int))
                {
                    return DefaultValue;
                }

                Text = (string)values[3];
                SampleRate = (int)values[0];
                SampleCount = (int)values[1];
                // Empty text, or text that does not parse as an integer, shows as an empty string.
                if (string.IsNullOrEmpty(Text) || !StringUtils.TryParseInteger(Text, out int textValue))
                {
                    return DefaultValue;
                }

                // Divides by the rate and prints three decimals in the current culture, so "22050"
                // at 44100 shows "0.500".
                return $"{textValue / (double)SampleRate:0.000}";
            }
            catch
            {
                return DefaultValue;
            }
        }

        public override object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            try
            {
                if (value == null || value == DependencyProperty.UnsetValue || value.GetType() != typeof(string))
                {
                    return new object[] { 0, 0, SampleCount, DefaultValue };
                }

                Text = (string)value;
                if (string.IsNullOrEmpty(Text) || !StringUtils.TryParseDouble(Text, out double textValue))
                {
                    return new object[] { 0, 0, SampleCount, DefaultValue };
                }

                // Multiplies the seconds by the stored rate and rounds away from zero, so "0.5" at
                // 44100 gives "22050". The four slots go back to the sources in order, with the
                // remembered count third and the sample text last.
                return new object[] { 0, 0, SampleCount, $"{System.Convert.ToInt32(Math.Round(textValue * SampleRate, MidpointRounding.AwayFromZero))}" };
            }
            catch
            {
                return new object[] { 0, 0, SampleCount, DefaultValue };
            }
        }
    }
}
