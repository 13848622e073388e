using Quaneno.Gui.Wpf.Dialog.PWMIO.ViewModel.IxbeZo.Cell;
using Quaneno.Gui.Wpf.Dialog.PWMIO.ViewModel.IxbeZo.UndoRedo;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.Gui.Wpf.Dialog.PWMIO.ViewModel.IxbeZo.Signal.Multi.UndoRedo
{
    /// <summary>
    /// Removes one pin column: its header, its pin and every grid cell recorded through AddItem,
    /// with the index each cell held.
    /// </summary>
    internal class UndoRedoCommand_RemoveColumn : UndoRedoCommand, IUndoRedoCommand
    {
        protected List<ChangeItem> Cells { get; } = new List<ChangeItem>();
        public UndoRedoCommand_RemoveColumn(GridViewModel owner) : base(owner)
        {
        }

        public HeaderCell Header { get; set; }
        public PinCell Pin { get; set; }

        /// <summary>
        /// GridViewModel.RemoveColumn calls this from the last row to the first, in descending
        /// index order, and Undo inserts in reverse, so ascending. AddColumn calls it in ascending
        /// order, which AddColumn.Redo relies on as it inserts forward.
        /// </summary>
        public void AddItem(int index, PWMSignalCell cell)
        {
            Cells.Add(new ChangeItem() { Index = index, Cell = cell });
        }

        public virtual void Redo()
        {
            Owner.Header.Remove(Header);
            Owner.Pins.Remove(Pin);

            // Pin colours are recomputed after the pin list changes, because they depend on the
            // pins that remain.
            Owner.ModifyPinColor();

            foreach (var item in Cells)
            {
                Owner.Items.Remove(item.Cell);
            }

            // PinCount is lowered only after the cells are removed. Other code converts between
            // grid index and position with PinCount, so it must match the grid once the command is
            // done.
            --Owner.PinCount;
        }

        public virtual void Undo()
        {
            // The header and pin are appended at the end, not at their old position. This restores
            // the column order only when the removed column was the last one.
            Owner.Header.Add(Header);
            Owner.Pins.Add(Pin);

            Owner.ModifyPinColor();

            // Walking from the last cell back, with each cell at its original index, lets every
            // insert land before the cells that follow it. Inserting forward with these indices
            // would shift later cells out of place.
            for (int i = Cells.Count - 1; i >= 0; --i)
            {
                var item = Cells[i];
                Owner.Items.Insert(item.Index, item.Cell);
            }

            ++Owner.PinCount;
        }
    }
}
