/*
 * Takes three bound values, an algorithm, a factor and a channel count, and returns the default
 * white brush. The type checks and casts lead to the same brush, and a failing cast is caught and
 * also returns white.
 */
using System;
using System.Globalization;
using System.Windows.Media;

using Quaneno.Core;

namespace Quaneno.SpiEncoder.Core {
	//SectionAlgorithm、SectionBitNumber、SectionChannelNumber
	internal class SectionToBackgroundConverter : IMultiValueConverters {
		public SectionToBackgroundConverter() : base(3, Brushes.White) { }

		public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture) {
			try {
				if (!VerifyValues(values)) { return DefaultValue; }
				// Returns early only when neither of the first two values is an enum; a wrong type
				// in the other slot fails at the cast instead.
				if (!values[0].GetType().IsEnum && !values[1].GetType().IsEnum) { return DefaultValue; }
				VoiceEncodingAlgorithm algorithm = (VoiceEncodingAlgorithm)values[0];
				VoiceEncodingFactor factor = (VoiceEncodingFactor)values[1];
				int channel = (int)values[2];
				return DefaultValue;
			} catch {
				return DefaultValue;
			}
		}
	}
}
