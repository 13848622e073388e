/*
 * A variant of the voice-recognition alignment converter that adds a MultipleValue of 4. It
 * restates the parent's MinimumValue of 4, its alignment regex, its Alignment option and its
 * MaxAlignment bound.
 */
using Quaneno.SpiEncoder.Gui;

namespace Quaneno.SpiEncoder.Core
{
    class CyberonVoiceRecognitionSectionAlignmentEditingToAlignmentStringConverter : CyberonVoiceRecognitionSectionAlignmentToAlignmentStringConverter
    {
        protected override int MultipleValue => 4;

        protected override int MinimumValue => 4;

        protected override string OptionRegex => Settings.ALIGNMENT_REGEX;

        protected override BaseOption<int> GetMaxOption(CyberonVoiceRecognition_Section section) => section.MaxAlignment;

        protected override BaseOption<int> GetOption(CyberonVoiceRecognition_Section section) => section.Alignment;
    }
}
