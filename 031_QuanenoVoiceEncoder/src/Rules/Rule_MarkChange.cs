/*
 * Sets the mark flag on the selected sections whose Mark option is enabled.
 */
using Quaneno.Audio.Gui.Core;

using System.Linq;

namespace Quaneno.VoiceEncoder.Rules
{
    internal class Rule_MarkChange : AbstractGuiRule<bool>
    {
        #region Constructor

        public Rule_MarkChange(ViewModel viewModel)
            : base(viewModel)
        {
        }

        #endregion

        #region IRule 成員

        public override void Excuse()
        {
            // Sections whose Mark is disabled keep their previous flag instead of receiving Value,
            // so the result can differ across the selection.
            foreach (Section item in
                this.ViewModel.VoiceSectionViewModel.Project.VoiceSection.Items.OfType<Section>()
                .Where(section => section.IsSelected.Value && section.Mark.Enabled))
            {
                item.Mark.Value = Value;
            }
        }

        #endregion
    }
}
