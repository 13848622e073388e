/*
 * Undo/redo step for a pin choice, holding the pin cell with its old and new pins. It needs no
 * grid owner: Redo and Undo each pass one of the pins to the cell's SetPin.
 */
using Quaneno.Gui.Wpf.Dialog.PWMIO.ViewModel.IxbeZo.UndoRedo;

namespace Quaneno.Gui.Wpf.Dialog.PWMIO.ViewModel.IxbeZo.Signal.Multi.UndoRedo
{
    internal class UndoRedoCommand_PinChanged : IUndoRedoCommand
    {
        public UndoRedoCommand_PinChanged(PinCell cell)
        {
            Cell = cell;
        }

        public PinCell Cell { get; }
        public PWMPin Old { get; set; }
        public PWMPin New { get; set; }

        public void Redo()
        {
            Cell.SetPin(New);
        }

        public void Undo()
        {
            Cell.SetPin(Old);
        }
    }
}
