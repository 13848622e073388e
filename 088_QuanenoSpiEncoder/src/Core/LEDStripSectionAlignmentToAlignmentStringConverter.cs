/*
 * Points the LED strip base converter at the section's Alignment option, with MaxAlignment as the
 * upper bound and ALIGNMENT_REGEX to strip input text before parsing.
 */
using Quaneno.Core;
using Quaneno.SpiEncoder.Factory;
using Quaneno.SpiEncoder.Gui;

namespace Quaneno.SpiEncoder.Core {
	internal class LEDStripSectionAlignmentToAlignmentStringConverter : AbstractLEDStripSectionIntegerToIntegerStringConverter {
		protected override BaseOption<int> GetMaxOption(LEDStrip_Section section) { return Section.MaxAlignment; }

		protected override BaseOption<int> GetOption(LEDStrip_Section section) { return Section.Alignment; }

		protected override string OptionRegex {
			get { return Settings.ALIGNMENT_REGEX; }
		}
	}
}
