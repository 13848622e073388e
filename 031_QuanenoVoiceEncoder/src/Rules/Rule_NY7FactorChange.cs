using Quaneno.Audio.Gui.Core;
using Quaneno.Core;

using System.Linq;

namespace Quaneno.VoiceEncoder.Rules
{
    /// <summary>
    /// Writes the VALRATRA factor to every selected section, with no check that the section offers it.
    /// </summary>
    internal class Rule_NY7FactorChange : AbstractGuiRule<VoiceEncodingFactor>
    {
        #region Constructor

        public Rule_NY7FactorChange(ViewModel viewModel)
            : base(viewModel)
        {
        }

        #endregion

        #region IRule 成員

        public override void Excuse()
        {
            foreach (
                Section item in
                    this.ViewModel.VoiceSectionViewModel.Project.VoiceSection.Items.OfType<Section>().Where(
                        item => item.IsSelected.Value))
            {
                item.NY7Factor.Value = Value;
            }
        }

        #endregion
    }
}
