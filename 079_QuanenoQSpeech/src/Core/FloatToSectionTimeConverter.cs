/*
 * Formats a float time in milliseconds for display, switching to seconds from 1000 on. It rounds
 * to two decimals away from zero and adds a trailing space. Non-float input gives an empty string.
 */
using System;
using System.Globalization;

namespace Quaneno.QSpeech.Core
{
	internal class FloatToSectionTimeConverter : IValueConverters
	{
		public FloatToSectionTimeConverter()
			: base(string.Empty)
		{
		}

		public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (!VerifyValue(value) || value.GetType() != typeof(float))
			{
				return DefaultValue;
			}
			var time = (float)value;
			// For example, 999.5 gives "999.50ms " and 1234 gives "1.23s ".
			if (!(time >= 1000))
			{
				return string.Format("{0:N2}ms ", Math.Round((double)time, 2, MidpointRounding.AwayFromZero));
			}
			return string.Format("{0:N2}s ", Math.Round((double)(time / 1000f), 2, MidpointRounding.AwayFromZero));
		}
	}
}
