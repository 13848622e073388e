/*
 * Maps a chosen channel mode through ChModeTypesCollection and writes the mapped value to the QIO
 * signal of the selected sections that accept it.
 */
using Quaneno.Audio.Gui.Core;
using Quaneno.VoiceEncoder.Collection;
using Quaneno.VoiceEncoder.Core;
using Section = Quaneno.Audio.Gui.Core.Section;

using System.Linq;

namespace Quaneno.VoiceEncoder.Rules
{
    /// <summary>
    /// A value that the collection does not know falls back to ChMode0, then it is mapped through
    /// the collection before the lookup.
    /// </summary>
    internal class Rule_QioSignalChange : AbstractGuiRule<Quaneno.VoiceEncoder.Core.ChModeTypes>
    {
        #region Constructor

        public Rule_QioSignalChange(ViewModel viewModel)
            : base(viewModel)
        {
        }

        #endregion

        #region IRule 成員

        public override void Excuse()
        {
            // A new collection is built on each call and is used both for filtering and for the
            // assignment.
            ChModeTypesCollection COLLECTION = new ChModeTypesCollection();

            // A section is skipped unless it is selected, its QioSignal is enabled, and its
            // QioSignal list contains the mapped value.
            foreach (
                Section item in
                    this.ViewModel.VoiceSectionViewModel.Project.VoiceSection.Items.OfType<Section>().Where(
                        section =>
                        section.IsSelected.Value && section.QioSignal.Enabled &&
                        section.QioSignal.List.ContainsKey(COLLECTION[COLLECTION.ContainsKey(this.Value) ? Value : Quaneno.VoiceEncoder.Core.ChModeTypes.ChMode0])))
            {
                // The mapping is evaluated a second time with the same expression as the filter,
                // so the assigned value is always one that the section's list was just found to
                // contain.
                item.QioSignal.Value = COLLECTION[COLLECTION.ContainsKey(this.Value) ? Value : Quaneno.VoiceEncoder.Core.ChModeTypes.ChMode0];
            }
        }

        #endregion
    }
}
