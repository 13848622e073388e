/*
 * Removes the LED strip sections at the given indexes, with snapshots taken into UndoSections
 * before and RedoSections after.
 */
using Quaneno.SpiEncoder.Gui;
using System.Collections.Generic;

namespace Quaneno.SpiEncoder
{
    class LEDStripSection_RemoveAction : Abstract_CyberonVoiceRecognitionSectionAction
    {
        public LEDStripSection_RemoveAction(ViewModel viewModel, IEnumerable<int> actionIndex)
            : base(viewModel)
        {
            CopySections(UndoSections);

            Execute(actionIndex);

            CopySections(RedoSections);
        }

        private void Execute(IEnumerable<int> actionIndex)
        {
            // Removals run in the given order, and each one shifts later indexes down.
            foreach (var index in actionIndex)
                ViewModel.Project.RemoveLEDStripSection(index);
        }
    }
}
