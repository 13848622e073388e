/*
 * Declares undo and redo that act on the DataTable passed to each call.
 */
using System.Data;

namespace Quaneno.QCode.Wpf.ViewModel.Table
{
    public interface IUndoRedoCommand
    {
        void Undo(DataTable table);
        void Redo(DataTable table);
    }
}
