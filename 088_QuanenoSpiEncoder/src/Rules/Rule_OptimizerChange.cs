/*
 * Sets the chosen optimizer type on every selected voice section that is not a virtual path,
 * without checking whether the noise filter is on, inside one undo step.
 */
using Quaneno.Core;
using Quaneno.SpiEncoder.Core;
using Quaneno.SpiEncoder.Core.Rules;
using System.Linq;

namespace Quaneno.SpiEncoder.Rules
{
    internal class Rule_OptimizerChange : AbstractGuiRule<NoiseFilterEqOptimizerType>
    {
        public Rule_OptimizerChange(Gui.ViewModel viewModel) : base(viewModel)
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
                    voiceSection.Optimizer.Value = this.Value;
            }

            if (iVoiceSection != null)
                iVoiceSection.PushAction(isPush: true);
        }
    }
}
