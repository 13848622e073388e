/*
 * Holds before and after snapshots of a table; undo and redo replace a live table's contents by
 * resetting it and merging in the matching snapshot.
 */
using System.Data;
using System.Drawing;

namespace Quaneno.QCode.Wpf.ViewModel.Table
{
    class UndoRedoCommand : IUndoRedoCommand
    {
        public DataTable Old { get; set; }
        public DataTable New { get; set; }
        public System.Collections.Generic.IList<Point> SelectedCells { get; set; }
        
        public void Redo(DataTable table)
        {
            table.Reset();
            table.Merge(New);
        }

        public void Undo(DataTable table)
        {
            table.Reset();
            table.Merge(Old);
        }
    }
}
