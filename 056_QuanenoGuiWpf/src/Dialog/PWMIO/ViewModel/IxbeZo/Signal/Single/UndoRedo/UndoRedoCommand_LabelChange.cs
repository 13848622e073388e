/*
 * Undo record for one label's text edit. Undo and Redo restore the old or new text and re-run the
 * owner's duplicate-label check. A null Cell makes both do nothing.
 */
using Quaneno.Gui.Wpf.Dialog.PWMIO.ViewModel.IxbeZo.Cell;
using Quaneno.Gui.Wpf.Dialog.PWMIO.ViewModel.IxbeZo.UndoRedo;

namespace Quaneno.Gui.Wpf.Dialog.PWMIO.ViewModel.IxbeZo.Signal.Single.UndoRedo
{
    class UndoRedoCommand_LabelChange : UndoRedoCommand, IUndoRedoCommand
    {
        public UndoRedoCommand_LabelChange(GridViewModel_Single owner) : base(owner) { }
        public LabelCell Cell { get; set; }
        public string OldText { get; set; }
        public string NewText { get; set; }
        public void Redo()
        {
            if (this.Cell != null)
            {
                this.Cell.Text = this.NewText;
                this.Owner.CheckDupicatedLabel();
            }
        }
        public void Undo()
        {
            if (this.Cell != null)
            {
                this.Cell.Text = this.OldText;
                this.Owner.CheckDupicatedLabel();
            }
        }
    }
}
