/*
 * Sets the chosen NX1 factor on the selected voice sections that are not virtual paths and have an
 * NX1 option, inside one undo step opened by BackupSections and closed by PushAction.
 */
using Quaneno.Core;
using Quaneno.SpiEncoder.Core;
using Quaneno.SpiEncoder.Core.Rules;
using System.Linq;

namespace Quaneno.SpiEncoder.Rules
{
    internal class Rule_NX1FactorChange : AbstractGuiRule<VoiceEncodingFactor>
    {
        public Rule_NX1FactorChange(Gui.ViewModel viewModel) : base(viewModel)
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
                {
                    NX1Option option = voiceSection.Options.GetOption<NX1Option>();
                    // The factor is set only if that section's own factor list contains the value
                    // and marks it enabled. This means a factor that the GUI list offers can still
                    // be skipped per section.
                    if (option != null && option.Factor.List.ContainsKey(this.Value) && option.Factor.List[this.Value].Enabled)
                        option.Factor.Value = this.Value;
                }
            }

            if (iVoiceSection != null)
                iVoiceSection.PushAction(isPush: true);
        }
    }
}
