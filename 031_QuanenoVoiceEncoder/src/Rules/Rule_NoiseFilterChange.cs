/*
 * Sets the noise filter flag on the selected sections and ties the optimizer control's enabled
 * state to the same flag.
 */
using Quaneno.Audio.Gui.Core;

using System.Linq;

namespace Quaneno.VoiceEncoder.Rules
{
    internal class Rule_NoiseFilterChange : AbstractGuiRule<bool>
    {
        #region Constructor

        public Rule_NoiseFilterChange(ViewModel viewModel)
            : base(viewModel)
        {
        }

        #endregion

        #region IRule 成員

        public override void Excuse()
        {
            foreach (Section item in
                    this.ViewModel.VoiceSectionViewModel.Project.VoiceSection.Items.OfType<Section>().Where(
                        item => item.IsSelected.Value))
            {
                item.NoiseFilter.Value = Value;
            }

            // Runs after the loop whatever the selection: turning the filter off disables the view
            // model's optimizer choice even when no section is selected.
            this.ViewModel.Optimizer.Enabled = Value;
        }

        #endregion
    }
}
