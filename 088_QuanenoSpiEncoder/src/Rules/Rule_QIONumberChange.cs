/*
 * Sets the chosen QIO number mode on the selected voice sections, inside one undo step opened by
 * BackupSections and closed by PushAction.
 */
using Quaneno.Core;
using Quaneno.SpiEncoder.Core;
using Quaneno.SpiEncoder.Core.Rules;
using System.Linq;

namespace Quaneno.SpiEncoder.Rules
{
    internal class Rule_QIONumberChange : AbstractGuiRule<ChModeTypes>
    {
        public Rule_QIONumberChange(Gui.ViewModel viewModel) : base(viewModel)
        {
        }

        public override void Excuse()
        {
            Command.IVoiceSection_AddCommand iVoiceSection = this.ViewModel.GetVoiceSection_AddCommand;
            if (iVoiceSection != null)
                iVoiceSection.BackupSections();

            if (this.ViewModel.VoiceSectionSelectedItems != null)
            {
                // Only sections that are not virtual paths and whose QIONumber control is enabled
                // are changed. The others keep their current mode.
                foreach (Voice_Section voiceSection in this.ViewModel.VoiceSectionSelectedItems.OfType<Voice_Section>().Where(section => !section.IsVirtualPath && section.QIONumber.Enabled))
                    voiceSection.QIONumber.Value = this.Value;
            }

            if (iVoiceSection != null)
                iVoiceSection.PushAction(isPush: true);
        }
    }
}
