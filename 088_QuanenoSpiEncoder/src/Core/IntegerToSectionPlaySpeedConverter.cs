/*
 * Shows an int speed as thousandths with three decimals, so 1500 becomes "1.500". A value of 0
 * gives an empty string, and a non-int value gives the default.
 */
using System;
using System.Globalization;

namespace Quaneno.SpiEncoder.Core {
	internal class IntegerToSectionPlaySpeedConverter : IValueConverters {
		public IntegerToSectionPlaySpeedConverter() : base(string.Empty) { }

		public override object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
			try {
				if (!VerifyValue(value)) { return DefaultValue; }
				return ((int)value == 0) ? string.Empty : string.Format("{0:0.000}", Math.Round((double)((int)value / 1000.0), 3, MidpointRounding.AwayFromZero));
			} catch {
				return DefaultValue;
			}
		}
	}
}
