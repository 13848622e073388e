/*
 * Undo/redo step for renaming a row label. It writes the old or the new text back into the cell,
 * then has the grid recheck duplicate labels.
 */
using Quaneno.Gui.Wpf.Dialog.PWMIO.ViewModel.IxbeZo.Cell;
using Quaneno.Gui.Wpf.Dialog.PWMIO.ViewModel.IxbeZo.UndoRedo;
namespace Quaneno.Gui.Wpf.Dialog.PWMIO.ViewModel.IxbeZo.Signal.Multi.UndoRedo
{
    internal class UndoRedoCommand_LabelChange : UndoRedoCommand, IUndoRedoCommand
    {
        public UndoRedoCommand_LabelChange(GridViewModel owner) : base(owner)
        {
        }

        public LabelCell Cell { get; set; }
        public string OldText { get; set; }
        public string NewText { get; set; }

        public void Redo()
        {
            // A step without a cell does nothing.
            if (Cell != null)
            {
                // The write goes through the Text setter, so trimming, the pattern check,
                // FrozenText and the TextChanged event all apply.
                Cell.Text = NewText;
                Owner.CheckDupicatedLabel();
            }
        }

        public void Undo()
        {
            if (Cell != null)
            {
                Cell.Text = OldText;
                Owner.CheckDupicatedLabel();
            }
        }
    }
}
