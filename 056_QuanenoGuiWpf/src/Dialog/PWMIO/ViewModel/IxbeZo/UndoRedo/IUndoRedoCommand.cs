/*
 * Contract for a command that can be undone and redone.
 */
namespace Quaneno.Gui.Wpf.Dialog.PWMIO.ViewModel.IxbeZo.UndoRedo
{
    /// <summary>
    /// UndoRedoCommand interface.
    /// </summary>
    internal interface IUndoRedoCommand
    {
        void Undo();
        void Redo();
    }
}
