/*
 * Supplies the voice-recognition section's Padding option, bounded by MaxPadding, to its base
 * converter, with a MinimumValue of 0 and PADDING_REGEX as its OptionRegex.
 */
using Quaneno.SpiEncoder.Gui;

namespace Quaneno.SpiEncoder.Core
{
    class CyberonVoiceRecognitionSectionPaddingToPaddingStringConverter : AbstractCyberonVoiceRecognitionSectionIntegerToIntegerStringConverter
    {
        protected override int MinimumValue => 0;

        protected override string OptionRegex => Settings.PADDING_REGEX;

        protected override BaseOption<int> GetMaxOption(CyberonVoiceRecognition_Section section) => section.MaxPadding;

        protected override BaseOption<int> GetOption(CyberonVoiceRecognition_Section section) => section.Padding;
    }
}
