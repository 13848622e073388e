/*
 * Formats an int sample rate. Values of 1000 or more are shown in thousands with three decimals,
 * so 44100 becomes "44.100". Smaller values such as 800 print as they are, and 0 gives an empty
 * string.
 */
using System;
using System.Globalization;

namespace Quaneno.SpiEncoder.Core {
	internal class IntegerToSectionSampleRateConverter : IValueConverters {
		public IntegerToSectionSampleRateConverter() : base(string.Empty) { }

		public override object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
			try {
				if (!VerifyValue(value)) { return DefaultValue; }
				return ((int)value == 0) ? string.Empty : ((int)value >= 1000) ? string.Format("{0:0.000}", Math.Round((int)value / 1000.0, 3, MidpointRounding.AwayFromZero)) : string.Format("{0}", Math.Round((int)value / 1.0, 2, MidpointRounding.AwayFromZero));
			} catch {
				return DefaultValue;
			}
		}
	}
}
