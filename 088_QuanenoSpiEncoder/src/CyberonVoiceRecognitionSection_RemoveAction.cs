/*
 * Removes the sections at the given indexes as one undoable step. A whole-list snapshot is taken
 * before and after, so the base class can restore either state.
 */
using Quaneno.SpiEncoder.Core;
using Quaneno.SpiEncoder.Gui;
using Quaneno.Undo;
using Quaneno.Action;
using System.Collections.Generic;

namespace Quaneno.SpiEncoder
{
    class CyberonVoiceRecognitionSection_RemoveAction : Abstract_CyberonVoiceRecognitionSectionAction
    {
        public CyberonVoiceRecognitionSection_RemoveAction(ViewModel viewModel, IEnumerable<int> actionIndex)
            : base(viewModel)
        {
            CopySections(UndoSections);

            Execute(actionIndex);

            CopySections(RedoSections);
        }

        private void Execute(IEnumerable<int> actionIndex)
        {
            // Indexes are removed in the order given, each applied to the list as the earlier
            // removals left it.
            foreach (int itemIndex in actionIndex)
            {
                ViewModel.Project.RemoveCyberonVoiceRecognitionSection(itemIndex);
            }
        }
    }
}
