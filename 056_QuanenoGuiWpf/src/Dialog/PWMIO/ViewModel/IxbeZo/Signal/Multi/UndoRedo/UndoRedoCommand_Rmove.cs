/*
 * Undo/redo step that removes signal cells and row labels from the owning grid and can put them
 * back. Redo removes the recorded labels and cells and drops those cells from the selection, then
 * resizes the grid and rechecks duplicate labels. Undo reinserts each item at a position computed
 * from its Location and restores the selection.
 */
using Quaneno.Gui.Wpf.Dialog.PWMIO.ViewModel.IxbeZo.Cell;
using Quaneno.Gui.Wpf.Dialog.PWMIO.ViewModel.IxbeZo.UndoRedo;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.Gui.Wpf.Dialog.PWMIO.ViewModel.IxbeZo.Signal.Multi.UndoRedo
{
    internal class UndoRedoCommand_Rmove : UndoRedoCommand, IUndoRedoCommand
    {
        public List<PWMSignalCell> RemoveItems { get; } = new List<PWMSignalCell>();
        public List<LabelCell> RemoveLabels { get; } = new List<LabelCell>();

        public UndoRedoCommand_Rmove(GridViewModel owner) : base(owner)
        {
        }

        public void Redo()
        {
            foreach (var item in RemoveLabels)
            {
                Owner.Labels.Remove(item);
            }

            foreach (var item in RemoveItems)
            {
                Owner.Items.Remove(item);

                if (item.IsSelected && Owner.SelectedCells.Contains(item))
                {
                    Owner.SelectedCells.Remove(item);
                }
            }

            Owner.ReSize();

            Owner.CheckDupicatedLabel();
        }

        public void Undo()
        {
            foreach (var item in RemoveLabels)
            {
                // Labels sit one per row, so a label's Y is its list index.
                int index = (int)item.Location.Y;
                Owner.Labels.Insert(index, item);
            }

            foreach (var item in RemoveItems)
            {
                // The index is row-major: with PinCount 4, a cell at X 2, Y 3 goes back to 3 × 4 +
                // 2 = 14. Inserting at final indexes works only if the list runs in ascending
                // index order.
                int index = (int)(item.Location.Y * Owner.PinCount + item.Location.X);
                Owner.Items.Insert(index, item);

                // A cell removed while selected goes back into SelectedCells, since Redo took it
                // out of the selection.
                if (item.IsSelected)
                {
                    Owner.SelectedCells.Add(item);
                }
            }

            Owner.ReSize();

            Owner.CheckDupicatedLabel();
        }
    }
}
