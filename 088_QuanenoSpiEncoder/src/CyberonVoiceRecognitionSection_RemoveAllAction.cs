/*
 * Empties the voice-recognition section list as one undoable step. The snapshots taken before and
 * after let Undo restore every section and let Redo empty the list again.
 */
using Quaneno.SpiEncoder.Core;
using Quaneno.SpiEncoder.Gui;
using Quaneno.Undo;
using Quaneno.Action;

namespace Quaneno.SpiEncoder
{
    class CyberonVoiceRecognitionSection_RemoveAllAction : Abstract_CyberonVoiceRecognitionSectionAction
    {
        public CyberonVoiceRecognitionSection_RemoveAllAction(ViewModel viewModel)
            : base(viewModel)
        {
            CopySections(UndoSections);

            Execute();

            CopySections(RedoSections);
        }

        private void Execute()
        {
            // Removes index 0 until the count reaches zero, so nothing is left whatever the
            // starting size.
            while (ViewModel.Project.CyberonVoiceRecognitionSection.Items.Count > 0)
            {
                ViewModel.Project.RemoveCyberonVoiceRecognitionSection(0);
            }
        }
    }
}
