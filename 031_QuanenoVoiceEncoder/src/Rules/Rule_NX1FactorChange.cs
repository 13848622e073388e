/*
 * Applies a chosen NX1 factor to the selected sections, but only to sections whose own factor list
 * offers and enables it.
 */
using Quaneno.Audio.Gui.Core;
using Quaneno.Core;

using System.Linq;

namespace Quaneno.VoiceEncoder.Rules
{
    internal class Rule_NX1FactorChange : AbstractGuiRule<VoiceEncodingFactor>
    {
        #region Constructor

        public Rule_NX1FactorChange(ViewModel viewModel)
            : base(viewModel)
        {
        }

        #endregion

        #region IRule 成員

        public override void Excuse()
        {
            // ContainsKey comes before the indexer, so a section lacking the factor is skipped
            // rather than looked up; a present but disabled entry is also skipped, and that
            // section keeps its factor.
            foreach (Section item in
                this.ViewModel.VoiceSectionViewModel.Project.VoiceSection.Items.OfType<Section>().Where(
                    section =>
                    section.IsSelected.Value &&
                    section.NX1Factor.List.ContainsKey(Value) &&
                    section.NX1Factor.List[Value].Enabled
            ))
            {
                item.NX1Factor.Value = Value;
            }
        }

        #endregion
    }
}
