/*
 * Removes every LED strip section, taking snapshots into UndoSections before and RedoSections
 * after.
 */
using Quaneno.SpiEncoder.Gui;

namespace Quaneno.SpiEncoder
{
    class LEDStripSection_RemoveAllAction : Abstract_CyberonVoiceRecognitionSectionAction
    {
        public LEDStripSection_RemoveAllAction(ViewModel viewModel)
            : base(viewModel)
        {
            CopySections(UndoSections);

            Execute();

            CopySections(RedoSections);
        }

        private void Execute()
        {
            // Keeps removing index 0 until the list is empty.
            while (ViewModel.Project.LEDStripSection.Items.Count > 0)
                ViewModel.Project.RemoveLEDStripSection(0);
        }
    }
}
