/*
 * Undo and redo records for adding and removing grid rows. The base class keeps the owning grid.
 * Add records one label and cell pair. Rmove records the removed objects, each of which still
 * carries its original row in Location, so Undo can put it back in place.
 */
using Quaneno.Gui.Wpf.Dialog.PWMIO.ViewModel.IxbeZo.Cell;
using Quaneno.Gui.Wpf.Dialog.PWMIO.ViewModel.IxbeZo.UndoRedo;
using System.Collections.Generic;
namespace Quaneno.Gui.Wpf.Dialog.PWMIO.ViewModel.IxbeZo.Signal.Single.UndoRedo
{
    class UndoRedoCommand
    {
        public UndoRedoCommand(GridViewModel_Single owner)
        {
            this.Owner = owner;
        }
        protected GridViewModel_Single Owner { get; }
    }
    class UndoRedoCommand_Add : UndoRedoCommand, IUndoRedoCommand
    {
        public UndoRedoCommand_Add(GridViewModel_Single owner) : base(owner) { }
        public PWMSignalCell Cell { get; set; }
        public LabelCell Label { get; set; }
        /// <summary>
        /// Redo appends the same objects at the end again and raises Count, so ControlHeight
        /// follows.
        /// </summary>
        public void Redo()
        {
            this.Owner.Items.Add(this.Cell);
            this.Owner.Labels.Add(this.Label);
            this.Owner.Count++;
        }
        public void Undo()
        {
            this.Owner.Items.Remove(this.Cell);
            this.Owner.Labels.Remove(this.Label);
            this.Owner.Count--;
        }
    }
    class UndoRedoCommand_Rmove : UndoRedoCommand, IUndoRedoCommand
    {
        public UndoRedoCommand_Rmove(GridViewModel_Single owner) : base(owner) { }
        public List<PWMSignalCell> RemoveItems { get; } = new List<PWMSignalCell>();
        public List<LabelCell> RemoveLabels { get; } = new List<LabelCell>();
        /// <summary>
        /// Removes the recorded objects and then renumbers rows and re-checks duplicate labels.
        /// </summary>
        public void Redo()
        {
            foreach (var label in this.RemoveLabels)
            {
                this.Owner.Labels.Remove(label);
            }
            foreach (var cell in this.RemoveItems)
            {
                this.Owner.Items.Remove(cell);
            }
            this.Owner.ReSize();
            this.Owner.CheckDupicatedLabel();
        }
        public void Undo()
        {
            // Insertion follows the recorded ascending row order, so each index is valid when it
            // is used and every row returns to its original position.
            foreach (var label in this.RemoveLabels)
            {
                var index = (int)label.Location.Y;
                this.Owner.Labels.Insert(index, label);
            }
            foreach (var cell in this.RemoveItems)
            {
                var index = (int)cell.Location.Y;
                this.Owner.Items.Insert(index, cell);
                // Restored cells come back unselected.
                cell.IsSelected = false;
            }
            this.Owner.ReSize();
            this.Owner.CheckDupicatedLabel();
        }
    }
}
