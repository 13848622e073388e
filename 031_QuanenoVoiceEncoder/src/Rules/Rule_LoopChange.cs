/*
 * Sets the loop flag on the selected sections whose Loop option is enabled.
 */
using Quaneno.Audio.Gui.Core;

using System.Linq;

namespace Quaneno.VoiceEncoder.Rules
{
    internal class Rule_LoopChange : AbstractGuiRule<bool>
    {
        #region Constructor

        public Rule_LoopChange(ViewModel viewModel)
            : base(viewModel)
        {
        }

        #endregion

        #region IRule 成員

        public override void Excuse()
        {
            // Sections whose Loop is disabled keep their previous flag instead of receiving Value,
            // so a true can leave some selected sections unlooped.
            foreach (Section item in
                this.ViewModel.VoiceSectionViewModel.Project.VoiceSection.Items.OfType<Section>()
                .Where(section => section.IsSelected.Value && section.Loop.Enabled))
            {
                item.Loop.Value = Value;
            }
        }

        #endregion
    }
}
