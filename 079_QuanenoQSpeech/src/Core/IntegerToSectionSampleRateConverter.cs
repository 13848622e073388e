/*
 * Formats an int sample rate with two decimals. From 1000 upward it divides by 1000 and adds "K".
 * Zero and invalid input give an empty string.
 */
using System;
using System.Globalization;

namespace Quaneno.QSpeech.Core
{
	internal class IntegerToSectionSampleRateConverter : IValueConverters
	{
		public IntegerToSectionSampleRateConverter()
			: base(string.Empty)
		{
		}

		public override object Convert(object value, Type targetType,
									   object parameter, CultureInfo culture)
		{
			if (!VerifyValue(value) || value.GetType() != typeof(int))
			{
				return DefaultValue;
			}
			var sampleRate = (int)value;

			var text = string.Empty;
			//[Note] ０であれば表示しない
			if (sampleRate != 0)
			{
				// For example, 8000 gives "8.00K", 22050 gives "22.05K" and 500 gives "500.00".
				var unit = ((sampleRate >= 1000)) ? "K" : string.Empty;
				var val = ((sampleRate >= 1000)) ? (double)sampleRate / 1000 : (double)sampleRate / 1;
				text = string.Format("{0:N2}" + unit, Math.Round(val, 2, MidpointRounding.AwayFromZero));
			}
			return text;
		}
	}
}
