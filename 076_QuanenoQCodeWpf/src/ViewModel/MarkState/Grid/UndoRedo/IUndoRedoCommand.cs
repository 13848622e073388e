/*
 * Declares a command that reverses and reapplies itself, taking no arguments.
 */
namespace Quaneno.QCode.Wpf.ViewModel.MarkState.Grid.UndoRedo
{
    interface IUndoRedoCommand
    {
        void Undo();
        void Redo();
    }
}
