/*
 * Undo and redo records for edits to the mark grid: cell text changes, an appended row, removed
 * rows and replaced column headers. Each record keeps the cells and labels it touched and, on Undo
 * or Redo, takes them out of or puts them back into the grid's Items, RowHeaders and
 * ColumnHeaders. Items is kept in row-major order, so a cell's list position is its row times the
 * column count plus its column. Records are replayed against the grid as it stood when they were
 * made, so they must be undone and redone in order.
 */
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Wpf.ViewModel.MarkState.Grid.Cell;

namespace Quaneno.QCode.Wpf.ViewModel.MarkState.Grid.UndoRedo
{
    /// <summary>
    /// The text a cell (by its index in the grid) had before and after a change.
    /// </summary>
    class ValueData
    {
        public string OldValue { get; set; }
        public string NewValue { get; set; }
        /// <summary>
        /// A position in the grid's Items list, so it points to the right cell only while rows and
        /// columns stand as they did when the change was made.
        /// </summary>
        public int Index { get; set; }
    }

    class UndoRedoCommand_ValueChange : IUndoRedoCommand
    {
        private readonly GridViewModel _grid;

        public UndoRedoCommand_ValueChange(GridViewModel grid)
        {
            _grid = grid;
        }

        public List<ValueData> Data { get; } = new List<ValueData>();

        public void Undo()
        {
            // Setting Text also raises Valid, so each restored cell shows again whether it names a
            // path.
            foreach (var item in Data)
                _grid.Items[item.Index].Text = item.OldValue;
        }

        public void Redo()
        {
            foreach (var item in Data)
                _grid.Items[item.Index].Text = item.NewValue;
        }
    }

    /// <summary>
    /// A row appended at the end.
    /// </summary>
    class UndoRedoCommand_Add : IUndoRedoCommand
    {
        private readonly GridViewModel _grid;

        public UndoRedoCommand_Add(GridViewModel grid)
        {
            _grid = grid;
        }

        public LabelCell Label { get; set; }

        public List<ValueCell> Items { get; } = new List<ValueCell>();

        public void Undo()
        {
            foreach (var item in Items)
            {
                // The selection is cleared so a removed cell does not come back selected on redo.
                item.IsSelected = false;
                _grid.Items.Remove(item);
            }
            _grid.RowHeaders.Remove(Label);
            _grid.ReSize();
        }

        public void Redo()
        {
            // Redo appends the label and cells at the end, where the row stood when it was added.
            _grid.RowHeaders.Add(Label);
            foreach (var item in Items)
                _grid.Items.Add(item);
            _grid.ReSize();
        }
    }

    /// <summary>
    /// Rows removed. The removed labels and cells keep the row they stood in, so undo puts each
    /// row back there, the upper rows first.
    /// </summary>
    class UndoRedoCommand_Rmove : IUndoRedoCommand
    {
        private readonly GridViewModel _grid;

        public UndoRedoCommand_Rmove(GridViewModel grid)
        {
            _grid = grid;
        }

        public List<ValueCell> RemoveItems { get; } = new List<ValueCell>();

        public List<LabelCell> RemoveLabels { get; } = new List<LabelCell>();

        public void Undo()
        {
            var columns = _grid.ColumnHeaders.Count;
            // Rows go back in ascending Y so that each insert finds the rows above it already in
            // place. For example, with rows 1 and 3 removed, row 1 goes back first and the old row
            // 2 returns to position 2, so row 3 can go back in at position 3.
            foreach (var label in RemoveLabels.OrderBy(l => l.Location.Y))
            {
                var row = (int)label.Location.Y;
                _grid.RowHeaders.Insert(row, label);
                var cells = RemoveItems.Where(c => c.Location.Y == label.Location.Y).OrderBy(c => c.Location.X).ToList();
                // The offset i is the cell's rank in its sorted row. For example, with 4 columns,
                // the third cell of row 3 goes to index 3*4+2 = 14.
                for (int i = 0; i < cells.Count; i++)
                    _grid.Items.Insert(row * columns + i, cells[i]);
            }
            _grid.ReSize();
        }

        public void Redo()
        {
            foreach (var item in RemoveItems)
            {
                item.IsSelected = false;
                _grid.Items.Remove(item);
            }
            foreach (var label in RemoveLabels)
                _grid.RowHeaders.Remove(label);
            _grid.ReSize();
        }
    }

    /// <summary>
    /// The column headers replaced; cells cut off on the right or added for new columns go and
    /// come with them.
    /// </summary>
    class UndoRedoCommand_ReplaceColumn : IUndoRedoCommand
    {
        private readonly GridViewModel _grid;

        public UndoRedoCommand_ReplaceColumn(GridViewModel grid)
        {
            _grid = grid;
        }

        public List<HeaderCell> OldColmns { get; } = new List<HeaderCell>();

        public List<HeaderCell> NewColmns { get; } = new List<HeaderCell>();

        public List<ValueCell> RemoveItems { get; } = new List<ValueCell>();

        public List<ValueCell> AddItems { get; } = new List<ValueCell>();

        public void Undo()
        {
            // Undo drops the added cells and takes the removed ones back; Redo swaps the two
            // lists.
            Apply(OldColmns, AddItems, RemoveItems);
        }

        public void Redo()
        {
            Apply(NewColmns, RemoveItems, AddItems);
        }

        /// <summary>
        /// Sets the headers and cell set, then puts the cells back in row-major order.
        /// </summary>
        void Apply(List<HeaderCell> columns, List<ValueCell> drop, List<ValueCell> take)
        {
            _grid.ColumnHeaders.Clear();
            foreach (var column in columns)
                _grid.ColumnHeaders.Add(column);
            // The control width is the column count times the fixed cell width.
            _grid.ControlWidth = columns.Count * GridViewModel.CellWidth;
            // Sorting by row, then column, puts cells taken back in their row-major place, not at
            // the end of Items.
            var cells = _grid.Items.Where(c => !drop.Contains(c)).Concat(take)
                .OrderBy(c => c.Location.Y).ThenBy(c => c.Location.X).ToList();
            // Dropped cells lose their selection before they leave the grid.
            foreach (var item in drop)
                item.IsSelected = false;
            _grid.Items.Clear();
            foreach (var cell in cells)
                _grid.Items.Add(cell);
        }
    }
}
