/*
 * Connects the voice-section base converter to the section's Padding option, capped by MaxPadding,
 * with PADDING_REGEX stripped from edited text.
 */
using Quaneno.SpiEncoder.Gui;

namespace Quaneno.SpiEncoder.Core
{
    class VoiceSectionPaddingToPaddingStringConverter : AbstractVoiceSectionIntegerToIntegerStringConverter
    {
        protected override string OptionRegex => Settings.PADDING_REGEX;

        protected override BaseOption<int> GetMaxOption(Voice_Section section) => section.MaxPadding;

        protected override BaseOption<int> GetOption(Voice_Section section) => section.Padding;
    }
}
