/*
 * Passes a sample-count text through to its target unchanged. On the way back it sends the edited
 * text to the third source together with the last count seen. Convert must run before ConvertBack,
 * because SampleCount is only set in Convert and is 0 until then.
 */
using Quaneno.Core;
using System;
using System.Globalization;
using System.Windows;

namespace Quaneno.Quick_IO.Core
{
    internal class SampleToSampleConverter : IMultiValueConverters<string>
    {
        protected string Text { get; private set; }

        protected int SampleCount { get; private set; }

        public SampleToSampleConverter() : base(3, string.Empty)
        {

        }

        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                if (!VerifyValues(values) || values[2].GetType() != typeof(string) || values[0].GetType() != typeof(int) || values[1].GetType() != typeof(int))
                {
                    return DefaultValue;
                }

                // The count from values[0] is kept so that ConvertBack can return it to the second
                // source.
                SampleCount = (int)values[0];
                return values[2];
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
                // Back conversion always returns three entries in source order. The first is 0 and
                // the second is the remembered SampleCount. The third is the text, or the empty
                // default when the value is not a string.
                if (value == null || value == DependencyProperty.UnsetValue || value.GetType() != typeof(string))
                {
                    return new object[] { 0, SampleCount, DefaultValue };
                }

                Text = (string)value;
                return new object[] { 0, SampleCount, Text };
            }
            catch
            {
                return new object[] { 0, SampleCount, DefaultValue };
            }
        }
    }
}
