/*
 * Points the LED strip base converter at the section's Padding option, with MaxPadding as the
 * upper bound and PADDING_REGEX to strip input text before parsing.
 */
using Quaneno.Core;
using Quaneno.SpiEncoder.Factory;
using Quaneno.SpiEncoder.Gui;

namespace Quaneno.SpiEncoder.Core {
	internal class LEDStripSectionPaddingToPaddingStringConverter : AbstractLEDStripSectionIntegerToIntegerStringConverter {
		protected override BaseOption<int> GetMaxOption(LEDStrip_Section section) { return Section.MaxPadding; }

		protected override BaseOption<int> GetOption(LEDStrip_Section section) { return Section.Padding; }

		protected override string OptionRegex {
			get { return Settings.PADDING_REGEX; }
		}
	}
}
