/*
 * Colours the bandwidth text from three bound values: an algorithm, a factor and a channel count.
 * An algorithm not listed in EncodeFactory.NX1_SUBBAND_ALGORITHM gets the disabled brush, and a
 * listed one gets the normal element font brush.
 */
using System;
using System.Globalization;
using System.Linq;

using Quaneno.Core;
using Quaneno.SpiEncoder.Core.Factory;
using Quaneno.SpiEncoder.Gui;

namespace Quaneno.SpiEncoder.Core {
	//SectionAlgorithm、SectionBitNumber、SectionChannelNumber
	internal class SectionToBandwidthForegroundConverter : IMultiValueConverters {
		public SectionToBandwidthForegroundConverter() : base(3, Settings.ElementFontBrush) { }

		public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture) {
			try {
				if (!VerifyValues(values)) { return DefaultValue; }
				if (!values[0].GetType().IsEnum && !values[1].GetType().IsEnum) { return DefaultValue; }
				VoiceEncodingAlgorithm algorithm = (VoiceEncodingAlgorithm)values[0];
				VoiceEncodingFactor factor = (VoiceEncodingFactor)values[1];
				int channel = (int)values[2];
				// The All test is true when no entry equals the algorithm, which means the
				// algorithm is not in the subband list.
				if (EncodeFactory.NX1_SUBBAND_ALGORITHM.All(item => (item != algorithm))) { return Settings.DisabledBrush; }
				return DefaultValue;
			} catch {
				return DefaultValue;
			}
		}
	}
}
