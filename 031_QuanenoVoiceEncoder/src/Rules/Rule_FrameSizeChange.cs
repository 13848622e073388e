/*
 * Pushes the chosen NY4 frame size onto the selected sections that carry NY4 options.
 */
using Quaneno.Audio.Gui.Core;
using Quaneno.Core;

using System.Linq;

namespace Quaneno.VoiceEncoder.Rules
{
    internal class Rule_FrameSizeChange : AbstractGuiRule<NY4VoiceFrameSize>
    {
        #region Constructor

        public Rule_FrameSizeChange(ViewModel viewModel)
            : base(viewModel)
        {
        }

        #endregion

        #region IRule 成員

        public override void Excuse()
        {
            // Sections without an NY4 option are skipped; for the rest, the cast to NY4Option
            // throws InvalidCastException if the stored option is another type.
            foreach (Section item in this.ViewModel.VoiceSectionViewModel.Project.VoiceSection.Items.OfType<Section>().Where(section => section.IsSelected.Value && section.Options.ContainsKey(ChipFamily.NY4)))
            {
                ((NY4Option)item.Options[ChipFamily.NY4]).FrameSize.Value = Value;
            }
        }

        #endregion
    }
}
