/*
 * Reverse of a column removal, reusing that step's header, pin and recorded cells. Redo appends
 * the header and pin, inserts each cell at its recorded index in list order and increments
 * PinCount. Undo runs the removal.
 */
using Quaneno.Gui.Wpf.Dialog.PWMIO.ViewModel.IxbeZo.UndoRedo;

namespace Quaneno.Gui.Wpf.Dialog.PWMIO.ViewModel.IxbeZo.Signal.Multi.UndoRedo
{
    internal class UndoRedoCommand_AddColumn : UndoRedoCommand_RemoveColumn
    {
        public UndoRedoCommand_AddColumn(GridViewModel owner) : base(owner)
        {
        }

        public override void Redo()
        {
            Owner.Header.Add(Header);
            Owner.Pins.Add(Pin);

            foreach (var item in Cells)
            {
                Owner.Items.Insert(item.Index, item.Cell);
            }

            ++Owner.PinCount;
        }

        public override void Undo()
        {
            base.Redo();
        }
    }
}
