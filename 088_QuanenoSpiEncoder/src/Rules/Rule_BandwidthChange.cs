/*
 * Sets the chosen subband bandwidth on the selected voice sections that are not virtual paths,
 * inside one undo step opened by BackupSections and closed by PushAction.
 */
using Quaneno.Core;
using Quaneno.SpiEncoder.Core;
using Quaneno.SpiEncoder.Core.Rules;
using System.Linq;

namespace Quaneno.SpiEncoder.Rules
{
    internal class Rule_BandwidthChange : AbstractGuiRule<VoiceEncodingBandwidth>
    {
        public Rule_BandwidthChange(Gui.ViewModel viewModel) : base(viewModel)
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
                    // A section is changed only if it has an NX1 option whose SubbandBandwidth
                    // control is enabled and whose list contains the chosen value with that entry
                    // enabled. A section failing any of these checks keeps its bandwidth.
                    if (option != null && option.SubbandBandwidth.Enabled && option.SubbandBandwidth.List.ContainsKey(this.Value) && option.SubbandBandwidth.List[this.Value].Enabled)
                        option.SubbandBandwidth.Value = this.Value;
                }
            }

            if (iVoiceSection != null)
                iVoiceSection.PushAction(isPush: true);
        }
    }
}
