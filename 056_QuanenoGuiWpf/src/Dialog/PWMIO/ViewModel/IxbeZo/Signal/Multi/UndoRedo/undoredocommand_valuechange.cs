/*
 * Undo/redo step for edits to signal cells. Each SignalData entry keeps a cell's index in the
 * grid's Items together with its file label and signal before and after the edit. Redo writes the
 * new values and Undo writes the old ones.
 */
using Quaneno.Gui.Wpf.Dialog.PWMIO.ViewModel.IxbeZo.UndoRedo;
using System.Collections.Generic;

namespace Quaneno.Gui.Wpf.Dialog.PWMIO.ViewModel.IxbeZo.Signal.Multi.UndoRedo
{
    internal class UndoRedoCommand_ValueChange : UndoRedoCommand, IUndoRedoCommand
    {
        public List<SignalData> Data { get; } = new List<SignalData>();

        public UndoRedoCommand_ValueChange(GridViewModel owner) : base(owner)
        {
        }

        public void Redo()
        {
            foreach (SignalData item in Data)
            {
                // Cells are looked up by index when the step is replayed, so Items must have the
                // same layout as when the step was recorded.
                PWMSignalCell cell = Owner.Items[item.Index];
                cell.FileLabel = item.NewFileLabel;
                cell.Signal = item.NewSignal;
            }
        }

        public void Undo()
        {
            foreach (SignalData item in Data)
            {
                PWMSignalCell cell = Owner.Items[item.Index];
                cell.FileLabel = item.FileLabel;
                cell.Signal = item.Signal;
            }
        }

    }

    /// <summary>
    /// FileLabel and Signal hold the values before the change; NewFileLabel and NewSignal hold the
    /// values after it.
    /// </summary>
    internal class SignalData
    {
        public string FileLabel { get; set; }
        public string Signal { get; set; }
        public string NewFileLabel { get; set; }
        public string NewSignal { get; set; }
        public int Index { get; set; }
    }
}
