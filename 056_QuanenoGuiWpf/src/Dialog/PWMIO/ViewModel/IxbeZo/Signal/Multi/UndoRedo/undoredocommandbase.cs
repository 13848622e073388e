/*
 * Shared base that gives each grid undo step its owning GridViewModel. ChangeItem pairs a signal
 * cell with its index in Items.
 */
namespace Quaneno.Gui.Wpf.Dialog.PWMIO.ViewModel.IxbeZo.Signal.Multi.UndoRedo
{
    internal class UndoRedoCommand
    {
        public UndoRedoCommand(GridViewModel owner)
        {
            Owner = owner;
        }

        protected GridViewModel Owner { get; }
    }

    internal class ChangeItem
    {
        public int Index { get; set; }
        public PWMSignalCell Cell { get; set; }
    }
}
