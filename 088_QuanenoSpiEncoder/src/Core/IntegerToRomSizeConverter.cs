/*
 * Formats an int ROM size with culture digit grouping, so 1048576 becomes "1,048,576", while 0
 * gives an empty string and a non-int value gives the default.
 */
using System;
using System.Globalization;

namespace Quaneno.SpiEncoder.Core {
	internal class IntegerToRomSizeConverter : IValueConverters {
		public IntegerToRomSizeConverter() : base(string.Empty) { }

		public override object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
			try {
				if (!VerifyValue(value)) { return DefaultValue; }
				return ((int)value == 0) ? string.Empty : string.Format("{0:N0}", (int)value);
			} catch {
				return DefaultValue;
			}
		}
	}
}
