using Quaneno.Core;
using Quaneno.SpiEncoder.Core;
using Quaneno.SpiEncoder.Core.Rules;
using System.Linq;

namespace Quaneno.SpiEncoder.Rules
{
    /// <summary>
    /// Sets the VALRATRA factor on the selected real voice sections that have an VALRATRA option. The others
    /// are skipped. The change is bracketed by backup and push so it undoes as one step.
    /// </summary>
    internal class Rule_NY7FactorChange : AbstractGuiRule<VoiceEncodingFactor>
    {
        public Rule_NY7FactorChange(Gui.ViewModel viewModel) : base(viewModel)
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
                    NY7Option option = voiceSection.Options.GetOption<NY7Option>();
                    if (option != null)
                        option.Factor.Value = this.Value;
                }
            }

            if (iVoiceSection != null)
                iVoiceSection.PushAction(isPush: true);
        }
    }
}
