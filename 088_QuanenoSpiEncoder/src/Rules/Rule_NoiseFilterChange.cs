/*
 * Applies the noise-filter on/off choice to the selected voice sections that are not virtual paths
 * and ties the Optimizer control to it, all within one undo step.
 */
using Quaneno.Core;
using Quaneno.SpiEncoder.Core;
using Quaneno.SpiEncoder.Core.Rules;
using System.Linq;

namespace Quaneno.SpiEncoder.Rules
{
    internal class Rule_NoiseFilterChange : AbstractGuiRule<bool>
    {
        public Rule_NoiseFilterChange(Gui.ViewModel viewModel) : base(viewModel)
        {
        }

        public override void Excuse()
        {
            Command.IVoiceSection_AddCommand iVoiceSection = this.ViewModel.GetVoiceSection_AddCommand;
            if (iVoiceSection != null)
                iVoiceSection.BackupSections();

            if (this.ViewModel.VoiceSectionSelectedItems != null)
            {
                foreach (Voice_Section voiceSection in this.ViewModel.VoiceSectionSelectedItems.OfType<Voice_Section>().Where(section => !section.IsVirtualPath))
                    voiceSection.NoiseFilter.Value = this.Value;
            }

            // The Optimizer control is enabled only while the noise filter is on. This runs even
            // when nothing is selected.
            this.ViewModel.Optimizer.Enabled = this.Value;

            if (iVoiceSection != null)
                iVoiceSection.PushAction(isPush: true);
        }
    }
}
