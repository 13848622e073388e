/*
 * Points the user-defined base converter at the section's Padding option, with MaxPadding as the
 * upper bound and PADDING_REGEX to strip input text before parsing.
 */
using Quaneno.Core;
using Quaneno.SpiEncoder.Factory;
using Quaneno.SpiEncoder.Gui;

namespace Quaneno.SpiEncoder.Core {
	internal class UserDefinedSectionPaddingToPaddingStringConverter : AbstractUserDefinedSectionIntegerToIntegerStringConverter {
		protected override BaseOption<int> GetMaxOption(UserDefined_Section section) { return section.MaxPadding; }

		protected override BaseOption<int> GetOption(UserDefined_Section section) { return section.Padding; }

		protected override string OptionRegex {
			get { return Settings.PADDING_REGEX; }
		}
	}
}
