/*
 * Applies the loop choice to the selected voice sections and resets the view model's Optimizer to
 * match the loop state, all within one undo step.
 */
using Quaneno.Core;
using Quaneno.SpiEncoder.Core;
using Quaneno.SpiEncoder.Core.Rules;
using System.Linq;

namespace Quaneno.SpiEncoder.Rules
{
    internal class Rule_PlayLoopChange : AbstractGuiRule<bool>
    {
        public Rule_PlayLoopChange(Gui.ViewModel viewModel) : base(viewModel)
        {
        }

        public override void Excuse()
        {
            Command.IVoiceSection_AddCommand iVoiceSection = this.ViewModel.GetVoiceSection_AddCommand;
            if (iVoiceSection != null)
                iVoiceSection.BackupSections();

            // Example: with Loop on, the Optimizer becomes WithoutPass. With Loop off and the old
            // value still in the Optimizer list, the old value stays. With Loop off and the old
            // value missing from the list, it becomes Optimizer.
            NoiseFilterEqOptimizerType oldOptimizerValue = this.ViewModel.Optimizer.Value;
            // This reads ViewModel.Loop.Value rather than this.Value.
            NoiseFilterEqOptimizerType optimizerValue = this.ViewModel.Loop.Value ? NoiseFilterEqOptimizerType.WithoutPass : NoiseFilterEqOptimizerType.Optimizer;
            this.ViewModel.Optimizer.Value = (!this.ViewModel.Optimizer.List.ContainsKey(oldOptimizerValue) || this.ViewModel.Loop.Value) ? optimizerValue : oldOptimizerValue;

            if (this.ViewModel.VoiceSectionSelectedItems != null)
            {
                // Sections whose Loop control is disabled keep their loop setting.
                foreach (Voice_Section voiceSection in this.ViewModel.VoiceSectionSelectedItems.OfType<Voice_Section>().Where(section => !section.IsVirtualPath && section.Loop.Enabled))
                    voiceSection.Loop.Value = this.Value;
            }

            if (iVoiceSection != null)
                iVoiceSection.PushAction(isPush: true);
        }
    }
}
