/*
 * Applies a chosen noise-filter optimizer type to the selected sections that accept it.
 */
using Quaneno.Audio.Gui.Core;
using Quaneno.Core;

using System.Linq;

namespace Quaneno.VoiceEncoder.Rules
{
    internal class Rule_OptimizerChange : AbstractGuiRule<NoiseFilterEqOptimizerType>
    {
        #region Constructor

        public Rule_OptimizerChange(ViewModel viewModel)
            : base(viewModel)
        {
        }

        #endregion

        #region IRule 成員

        public override void Excuse()
        {
            // A section must have its own Optimizer enabled and list Value; otherwise it is
            // skipped and keeps its current optimizer.
            foreach (Section item in
                this.ViewModel.VoiceSectionViewModel.Project.VoiceSection.Items.OfType<Section>().Where(
                    section =>
                    section.IsSelected.Value && section.Optimizer.Enabled && section.Optimizer.List.ContainsKey(Value)))
            {
                item.Optimizer.Value = Value;
            }
        }

        #endregion
    }
}
