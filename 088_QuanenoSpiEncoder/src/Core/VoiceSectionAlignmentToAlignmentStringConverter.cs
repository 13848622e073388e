/*
 * Connects the voice-section base converter to the section's Alignment option, capped by
 * MaxAlignment, with ALIGNMENT_REGEX stripped from edited text.
 */
using Quaneno.SpiEncoder.Gui;

namespace Quaneno.SpiEncoder.Core
{
    class VoiceSectionAlignmentToAlignmentStringConverter : AbstractVoiceSectionIntegerToIntegerStringConverter
    {
        protected override string OptionRegex => Settings.ALIGNMENT_REGEX;

        protected override BaseOption<int> GetMaxOption(Voice_Section section) => section.MaxAlignment;

        protected override BaseOption<int> GetOption(Voice_Section section) => section.Alignment;
    }
}
