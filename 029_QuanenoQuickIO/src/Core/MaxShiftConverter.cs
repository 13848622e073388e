/*
 * Expresses the maximum shift in the unit of the current view: in the Time view MaxValue is taken
 * as milliseconds and turned into samples, and in any other view it is returned unchanged.
 */
using System;
using System.Globalization;

namespace Quaneno.Quick_IO.Core
{
    internal class MaxShiftConverter : IMultiValueConverters<int>
    {
        /// <summary>
        /// MaxValue is set by whoever owns the converter; the getter is protected, so only this
        /// class and subclasses read it.
        /// </summary>
        public int MaxValue { protected get; set; }

        protected int SampleRate { get; private set; }

        public MaxShiftConverter() : base(2, 0)
        {

        }

        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                if (!VerifyValues(values) || !values[0].GetType().IsEnum || values[1].GetType() != typeof(int))
                {
                    return DefaultValue;
                }

                var viewType = (ViewType)values[0];
                SampleRate = (int)values[1];
                // Example: MaxValue 20 at SampleRate 44100 gives 20 / 1000 * 44100 = 882 samples.
                // A result beyond int range throws, and the default is returned.
                return viewType == ViewType.Time ? System.Convert.ToInt32(Math.Round(MaxValue / 1000.0 * SampleRate, MidpointRounding.AwayFromZero)) : MaxValue;
            }
            catch
            {
                return DefaultValue;
            }
        }
    }
}
