/*
 * Points the user-defined base converter at the section's Alignment option, with MaxAlignment as
 * the upper bound and ALIGNMENT_REGEX to strip input text before parsing.
 */
using Quaneno.Core;
using Quaneno.SpiEncoder.Factory;
using Quaneno.SpiEncoder.Gui;

namespace Quaneno.SpiEncoder.Core {
	internal class UserDefinedSectionAlignmentToAlignmentStringConverter : AbstractUserDefinedSectionIntegerToIntegerStringConverter {
		protected override BaseOption<int> GetMaxOption(UserDefined_Section section) { return section.MaxAlignment; }

		protected override BaseOption<int> GetOption(UserDefined_Section section) { return section.Alignment; }

		protected override string OptionRegex {
			get { return Settings.ALIGNMENT_REGEX; }
		}
	}
}
