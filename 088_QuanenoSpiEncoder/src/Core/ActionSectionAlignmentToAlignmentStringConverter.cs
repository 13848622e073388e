/*
 * Connects the action-section base converter to the section's Alignment option, capped by
 * MaxAlignment, with ALIGNMENT_REGEX stripped from edited text.
 */
using Quaneno.SpiEncoder.Gui;

namespace Quaneno.SpiEncoder.Core
{
    class ActionSectionAlignmentToAlignmentStringConverter : AbstractActionSectionIntegerToIntegerStringConverter
    {
        protected override string OptionRegex => Settings.ALIGNMENT_REGEX;

        protected override BaseOption<int> GetMaxOption(Action_Section section) => section.MaxAlignment;

        protected override BaseOption<int> GetOption(Action_Section section) => section.Alignment;
    }
}
