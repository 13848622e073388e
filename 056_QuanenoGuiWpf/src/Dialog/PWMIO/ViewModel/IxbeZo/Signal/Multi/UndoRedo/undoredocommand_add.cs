/*
 * Undo/redo step for adding one row, made of a set of signal cells plus one label. Redo appends
 * the cells, adds the selected ones to SelectedCells, appends the label and increments Count. Undo
 * reverses each of these steps.
 */
using Quaneno.Gui.Wpf.Dialog.PWMIO.ViewModel.IxbeZo.Cell;
using Quaneno.Gui.Wpf.Dialog.PWMIO.ViewModel.IxbeZo.UndoRedo;
using System.Collections.Generic;

namespace Quaneno.Gui.Wpf.Dialog.PWMIO.ViewModel.IxbeZo.Signal.Multi.UndoRedo
{
    internal class UndoRedoCommand_Add : UndoRedoCommand, IUndoRedoCommand
    {
        public List<PWMSignalCell> Items { get; } = new List<PWMSignalCell>();

        public UndoRedoCommand_Add(GridViewModel owner) : base(owner)
        {
        }

        public LabelCell Label { get; set; }

        public void Redo()
        {
            foreach (var item in Items)
            {
                // Cells are appended rather than inserted, so they land after every existing cell.
                Owner.Items.Add(item);

                if (item.IsSelected)
                {
                    Owner.SelectedCells.Add(item);
                }
            }

            Owner.Labels.Add(Label);

            ++Owner.Count;
        }

        public void Undo()
        {
            foreach (var item in Items)
            {
                Owner.Items.Remove(item);

                if (item.IsSelected && Owner.SelectedCells.Contains(item))
                {
                    Owner.SelectedCells.Remove(item);
                }
            }

            Owner.Labels.Remove(Label);

            // Count moves by one per call, matching the single label.
            --Owner.Count;
        }
    }
}
