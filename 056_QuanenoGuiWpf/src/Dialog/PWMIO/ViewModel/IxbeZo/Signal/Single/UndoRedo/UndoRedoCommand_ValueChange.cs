/*
 * Undo command for value changes in the single-signal grid. Each entry names a cell by its index
 * in the owner's Items list. Redo writes the new file label and signal into that cell, and Undo
 * writes back the old ones.
 */
using Quaneno.Gui.Wpf.Dialog.PWMIO.ViewModel.IxbeZo.Signal.Multi.UndoRedo;
using Quaneno.Gui.Wpf.Dialog.PWMIO.ViewModel.IxbeZo.UndoRedo;
using System.Collections.Generic;

namespace Quaneno.Gui.Wpf.Dialog.PWMIO.ViewModel.IxbeZo.Signal.Single.UndoRedo
{
    class UndoRedoCommand_ValueChange : UndoRedoCommand, IUndoRedoCommand
    {
        public UndoRedoCommand_ValueChange(GridViewModel_Single owner)
            : base(owner)
        {
            Data = new List<SignalData>();
        }

        public List<SignalData> Data { get; }

        public void Redo()
        {
            foreach (SignalData item in Data)
            {
                // The stored index must still point into Items when the command runs. The file
                // label is set before the signal.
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
}
