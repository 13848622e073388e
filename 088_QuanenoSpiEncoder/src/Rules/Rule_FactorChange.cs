/*
 * Copies the chosen encoding factor into the Factor of every selected voice section that is not a
 * virtual path, inside one undo step opened by BackupSections and closed by PushAction.
 */
using Quaneno.Core;
using Quaneno.SpiEncoder.Core;
using Quaneno.SpiEncoder.Core.Rules;
using System.Linq;

namespace Quaneno.SpiEncoder.Rules
{
    internal class Rule_FactorChange : AbstractGuiRule<VoiceEncodingFactor>
    {
        public Rule_FactorChange(Gui.ViewModel viewModel) : base(viewModel)
        {
        }

        public override void Excuse()
        {
            Command.IVoiceSection_AddCommand iVoiceSection = this.ViewModel.GetVoiceSection_AddCommand;
            if (iVoiceSection != null)
                iVoiceSection.BackupSections();

            if (this.ViewModel.VoiceSectionSelectedItems != null)
            {
                // Unlike the NX1 and NY6 rules, this writes to the section's own Factor with no
                // option lookup or list check.
                foreach (Voice_Section voiceSection in this.ViewModel.VoiceSectionSelectedItems.OfType<Voice_Section>().Where(section => !section.IsVirtualPath))
                    voiceSection.Factor.Value = this.Value;
            }

            if (iVoiceSection != null)
                iVoiceSection.PushAction(isPush: true);
        }
    }
}
