/*
 * Records one cell edit in a DataTable as its old value, new value and position, with X as the
 * column and Y as the row; Undo writes Old back and Redo writes New, both through SetValue.
 */
using Quaneno.Util;

using System.Data;
using System.Drawing;

namespace Quaneno.QCode.Wpf.ViewModel.Table
{
    internal class UndoRedoCommand_ValueChange : IUndoRedoCommand
    {
        public object Old { get; set; }

        public object New { get; set; }

        public Point Location { get; set; }

        public static void SetValue(DataTable table, Point point, object value)
        {
            // A position at or beyond the current column or row count is ignored, so nothing is
            // written.
            if (point.X < table.Columns.Count && point.Y < table.Rows.Count)
            {
                table.Rows[point.Y][point.X] = value;
            }
        }

        public void Redo(DataTable table)
        {
            SetValue(table, Location, New);
        }

        public void Undo(DataTable table)
        {
            SetValue(table, Location, Old);
        }
    }
}
