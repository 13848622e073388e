/*
 * Supplies the voice-recognition section's Alignment option, bounded by MaxAlignment, to its base
 * converter, with a MinimumValue of 4 and ALIGNMENT_REGEX as its OptionRegex.
 */
using Quaneno.SpiEncoder.Gui;

namespace Quaneno.SpiEncoder.Core
{
    class CyberonVoiceRecognitionSectionAlignmentToAlignmentStringConverter : AbstractCyberonVoiceRecognitionSectionIntegerToIntegerStringConverter
    {
        protected override int MinimumValue => 4;

        protected override string OptionRegex => Settings.ALIGNMENT_REGEX;

        protected override BaseOption<int> GetMaxOption(CyberonVoiceRecognition_Section section) => section.MaxAlignment;

        protected override BaseOption<int> GetOption(CyberonVoiceRecognition_Section section) => section.Alignment;
    }
}
