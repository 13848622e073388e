/*
 * Pushes a Gui_DeleteToneFileAction on the undo stack, enabled only while a window is attached and
 * the project's ToneFile has a non-empty value.
 */
using Quaneno.SpiEncoder.Core;
using Quaneno.SpiEncoder.Gui;

namespace Quaneno.SpiEncoder.Command
{
    internal class Gui_DeleteToneFileCommand : Abstract_Window_MenuItemCommand
    {
        public Gui_DeleteToneFileCommand(ViewModel viewModel) : base(viewModel, MenuItemType.DeleteToneFile, true)
        {
        }

        protected override void Execute()
        {
            ViewModel.UndoManager.Push(new Gui_DeleteToneFileAction(ViewModel));
        }

        protected override bool CanExecute()
        {
            try
            {
                // A null ViewModel or project, or an empty value, gives false. A null ToneFile
                // would throw, and the catch turns that into false.
                return Window != null && !string.IsNullOrEmpty(ViewModel?.Project?.ToneFile.Value);
            }
            catch
            {
                return false;
            }
        }
    }
}
