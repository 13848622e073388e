/*
 * Binds a DataGrid to the DataTable of whichever TableItem is selected and turns grid events and
 * commands into edits of that table. Most edits copy the table first, change it in place and then
 * call Push, which records the old copy, a new copy and the selection as one undo step on the
 * selected item; committed cell edits instead record a single value change. Column 0 of every
 * table holds the row number, so the bulk edits leave it alone. Selected cells are stored as Point
 * values with X the row index and Y the column index. Nearly every member reads SelectedItem, so
 * commands guard on it being non-null.
 */
using System;
using System.Linq;
using System.Windows.Input;
using System.Windows.Controls;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows;

using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using Quaneno.QCode.Wpf.View.Table;
using GalaSoft.MvvmLight.Ioc;
using Point = System.Drawing.Point;

namespace Quaneno.QCode.Wpf.ViewModel.Table
{
    public class TableGridViewModel : ViewModelBase
    {
        /// <summary>
        /// 表格最大列数.
        /// </summary>
        public int MaximumX { get; } = 256;
        /// <summary>
        /// 表格最大行数.
        /// </summary>
        public int MaximumY { get; } = 256;

        /// <summary>
        /// Starts as an empty table so the grid binding has a source before any item is selected.
        /// </summary>
        private DataTable _table = new DataTable();
        private TableItem _selectedItem;
        /// <summary>
        /// Switching items first ends name editing on the previous item, then shows the new item's
        /// table and re-selects its stored cells in the grid. When the new value is null the old
        /// Table stays bound, but Column, Row and IsEnabled are still re-announced because they
        /// read through SelectedItem.
        /// </summary>
        public TableItem SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                if (_selectedItem != value)
                {
                    PresetSelectedItem();
                    _selectedItem = value;
                    if (value != null)
                    {
                        // Raised around the re-selection so SelectedCellsChanged does not
                        // overwrite the stored list while cells are added one by one.
                        Updating = true;
                        this.Table = value.Table;
                        if (Grid != null)
                        {
                            foreach (Point p in value.SelectedCells)
                            {
                                // p.X indexes the grid's rows and p.Y its columns, matching how
                                // SelectedCellsChanged builds the list.
                                Grid.SelectedCells.Add(new DataGridCellInfo(Grid.Items[p.X], Grid.Columns[p.Y]));
                            }
                        }
                        Updating = false;
                    }
                    this.RaisePropertyChanged("Column");
                    this.RaisePropertyChanged("Row");
                    this.RaisePropertyChanged("IsEnabled");
                }
            }
        }

        /// <summary>
        /// Setting IsEditable to false on the outgoing item makes it validate its name and restore
        /// the earlier one if the new name is rejected.
        /// </summary>
        private void PresetSelectedItem()
        {
            if (_selectedItem != null)
            {
                _selectedItem.IsEditable = false;
            }
        }

        public bool IsEnabled
        {
            get { return SelectedItem != null; }
        }

        /// <summary>
        /// Raises a change only when the reference differs; callers that keep the same DataTable
        /// but change its shape assign null first and then the table to force a notification.
        /// </summary>
        public DataTable Table
        {
            get { return _table; }
            set
            {
                if (_table != value)
                {
                    _table = value;
                    this.RaisePropertyChanged("Table");
                }
            }
        }

        /// <summary>
        /// 视图
        /// </summary>
        public TableGridControl View { get; set; }

        /// <summary>
        /// 获取或设置表列数.
        /// </summary>
        public int Column
        {
            get { return SelectedItem != null ? SelectedItem.Column : 0; }
            set
            {
                if (SelectedItem != null)
                {
                    // Values are clamped to 0..MaximumX; for example 300 becomes 256 and -1
                    // becomes 0.
                    if (value > MaximumX)
                    {
                        value = MaximumX;
                    }
                    if (value < 0)
                    {
                        value = 0;
                    }
                    if (SelectedItem.Column != value)
                    {
                        // The old table and selection are captured before resizing so the undo
                        // step can restore both.
                        var oldTable = Table.Copy();
                        var oldSelected = SelectedCells.ToList();
                        SelectedItem.Column = value;
                        // SelectedItem.Table is the same object after resizing, so this null
                        // assignment is what makes the Table setter notify and the grid pick up
                        // the new columns.
                        Table = null;
                        Table = SelectedItem.Table;
                        Push(oldTable, oldSelected);
                        this.RaisePropertyChanged("Column");
                    }
                }
            }
        }

        /// <summary>
        /// 获取或设置表⾏数.
        /// </summary>
        public int Row
        {
            get { return SelectedItem != null ? SelectedItem.Row : 0; }
            set
            {
                if (SelectedItem != null)
                {
                    // Clamped to 0..MaximumY like Column. The Table reference is not reassigned
                    // here, and Push records the current selection because none is captured
                    // beforehand.
                    if (value > MaximumY)
                    {
                        value = MaximumY;
                    }
                    if (value < 0)
                    {
                        value = 0;
                    }
                    if (SelectedItem.Row != value)
                    {
                        var oldTable = Table.Copy();
                        SelectedItem.Row = value;
                        Push(oldTable);
                        this.RaisePropertyChanged("Row");
                    }
                }
            }
        }

        /// <summary>
        /// 获取或设置赋值表格⽣成时的最⼩值.
        /// </summary>
        public int Minimum { get; set; }
        /// <summary>
        /// 获取或设置赋值表格⽣成时的最⼤值.
        /// </summary>
        public int Maximum { get; set; }

        /// <summary>
        /// 添加新的撤销/恢复操作，并清空恢复操作.
        /// </summary>
        public void Push(DataTable old, IList<Point> selected = null)
        {
            // Requires a selected item. New is copied at call time, so Push must run after the
            // edit it records; when selected is null the current selection is copied instead.
            var table = SelectedItem;
            var com = new UndoRedoCommand { Old = old, New = Table.Copy(), SelectedCells = selected != null ? selected : SelectedCells.ToList() };
            table.Push(com);
        }

        /// <summary>
        /// 对选中的表格进⾏值赋值操作.
        /// </summary>
        /// <param name="Start">起始值.</param>
        /// <param name="Increase">递增值.</param>
        /// <param name="Recycle">是否循环.</param>
        public void Generate(int Start, int Increase, bool Recycle)
        {
            //- 处理选中信息.
            SelectedCells.Sort((s1, s2) => s1.X > s2.X ? 1 : (s1.X < s2.X ? -1 : s1.Y > s2.Y ? 1 : s1.Y < s2.Y ? -1 : 0));
            var oldTable = Table.Copy();

            // Selected cells were sorted by row and then column, so values are written in reading
            // order as uppercase hexadecimal. Once the next value passes Maximum it restarts at
            // Start when Recycle is set, or stays at Maximum otherwise. Example: Start 14,
            // Increase 1, Maximum 15 over four cells gives E, F, E, F with Recycle and E, F, F, F
            // without.
            var temp = Start;
            foreach (var p in SelectedCells)
            {
                // Column 0 holds the row number and is not overwritten.
                if (p.Y >= 1)
                {
                    SelectedItem.Table.Rows[p.X][p.Y] = temp.ToString("X");
                    temp += Increase;
                    if (temp > Maximum)
                    {
                        temp = Recycle ? Start : Maximum;
                    }
                }
            }

            Push(oldTable);
        }

        public bool CanGenerate()
        {
            // SelectedItem is checked first because SelectedCells dereferences it.
            return SelectedItem != null && SelectedCells.Count > 0;
        }

        /// <summary>
        /// 获取选中定位.
        /// </summary>
        public List<Point> SelectedCells
        {
            // Returns the selected item's own list, so sorting it here reorders the stored
            // selection; it throws when no item is selected.
            get { return SelectedItem.SelectedCells; }
        }

        /// <summary>
        /// 获取视图表.
        /// </summary>
        public DataGrid Grid
        {
            // Null when no View is set.
            get { return View?.grid; }
        }

        #region - 命令 -
        /// <summary>
        /// True while SelectedItem restores the grid selection, so the resulting
        /// SelectedCellsChanged calls are ignored.
        /// </summary>
        bool Updating { get; set; }
        int GetRowIndex(DataGridCellInfo info)
        {
            // Returns -1 when no grid is attached.
            return Grid != null ? Grid.Items.IndexOf(info.Item) : -1;
        }

        private ICommand _SelectedCellsChangedCommand;
        public ICommand SelectedCellsChangedCommand
        {
            get { return _SelectedCellsChangedCommand ?? (_SelectedCellsChangedCommand = new RelayCommand<SelectedCellsChangedEventArgs>(SelectedCellsChanged)); }
        }

        void SelectedCellsChanged(SelectedCellsChangedEventArgs e)
        {
            if (!Updating)
            {
                // Rebuilds the selection from every selected grid cell, leaving out the row-number
                // column at display index 0, and replaces the item's list rather than editing it.
                var temp = new List<Point>();
                foreach (var info in Grid.SelectedCells)
                {
                    if (info.Column.DisplayIndex > 0)
                    {
                        temp.Add(new Point(GetRowIndex(info), info.Column.DisplayIndex));
                    }
                }
                SelectedItem.SelectedCells = temp;
            }
        }

        private ICommand _getEditFocusCommand;
        public ICommand GetEditFocusCommand
        {
            get { return _getEditFocusCommand ?? (_getEditFocusCommand = new RelayCommand<RoutedEventArgs>(FocusChanged)); }
        }

        void FocusChanged(RoutedEventArgs e)
        {
            // Losing edit focus ends renaming, which triggers the item's name validation.
            if (SelectedItem != null)
            {
                SelectedItem.IsEditable = false;
            }
        }

        private RelayCommand<DataGridCellEditEndingEventArgs> _cellEditEndingCommand;
        public ICommand CellEditEndingCommand
        {
            get { return _cellEditEndingCommand ?? (_cellEditEndingCommand = new RelayCommand<DataGridCellEditEndingEventArgs>((args) => CellEditEnding(args))); }
        }

        /// <summary>
        /// Validates a committed cell edit: a non-empty entry must parse as hexadecimal and lie
        /// within Minimum..Maximum, otherwise the editor text is put back to the cell's current
        /// value and nothing is recorded. Example with Minimum 0 and Maximum 255: "1A" is 26 and is
        /// accepted, "1FF" is 511 and is rejected, and "xyz" makes Convert.ToInt32 throw and is
        /// rejected. Blank input is accepted. Accepted edits are pushed straight onto the item as a
        /// value change, not a table snapshot.
        /// </summary>
        void CellEditEnding(DataGridCellEditEndingEventArgs args)
        {
            if (args.EditAction == DataGridEditAction.Cancel)
            {
                return;
            }
            var edit = args.EditingElement as TextBox;
            var input = edit.Text.Trim();

            var rowIndex = args.Row.GetIndex();
            var cellValue = Table.Rows[rowIndex][args.Column.DisplayIndex];
            //- 判断输入的是否为数字
            if (!string.IsNullOrWhiteSpace(input))
            {
                try
                {
                    var enteredValue = Convert.ToInt32(input, 16);
                    if (enteredValue < Minimum || enteredValue > Maximum)
                    {
                        edit.Text = cellValue.ToString();
                        return;
                    }
                }
                catch
                {
                    edit.Text = cellValue.ToString();
                    return;
                }
            }
            //- 写入撤销恢复堆栈.
            SelectedItem.Push(new UndoRedoCommand_ValueChange { Old = cellValue, New = input, Location = new Point(args.Column.DisplayIndex, rowIndex) });
        }

        private RelayCommand _removeSelectionCommand;
        public ICommand RemoveSelectionCommand
        {
            get { return _removeSelectionCommand ?? (_removeSelectionCommand = new RelayCommand(RemoveSelection)); }
        }

        /// <summary>
        /// Blanks every selected data cell as one undoable step.
        /// </summary>
        void RemoveSelection()
        {
            var oldTable = Table.Copy();
            foreach (var p in SelectedCells)
            {
                if (p.Y >= 1)
                {
                    Table.Rows[p.X][p.Y] = string.Empty;
                }
            }
            Push(oldTable);
        }

        private RelayCommand _RemoveAllCommand;
        public ICommand RemoveAllCommand
        {
            get { return _RemoveAllCommand ?? (_RemoveAllCommand = new RelayCommand(RemoveAll, CanSelectionAll)); }
        }

        void RemoveAll()
        {
            // Blanks every data cell from column 1 on in every row, keeping the row-number column.
            var oldTable = Table.Copy();
            for (var y = 0; y < Table.Rows.Count; y++)
            {
                for (var x = 1; x < Table.Columns.Count; x++)
                {
                    Table.Rows[y][x] = string.Empty;
                }
            }

            Push(oldTable);
        }

        private RelayCommand _selectionAllCommand;
        public ICommand SelectionAllCommand
        {
            get { return _selectionAllCommand ?? (_selectionAllCommand = new RelayCommand(SelectionAll, CanSelectionAll)); }
        }

        public void SelectionAll()
        {
            // Goes through View directly, so a view must be attached.
            this.View.grid.SelectAllCells();
        }

        bool CanSelectionAll()
        {
            // Needs at least two rows and at least one data column beside the row-number column.
            return SelectedItem != null && Table.Rows.Count > 1 && Table.Columns.Count > 1;
        }

        private RelayCommand _cutCommand;
        public ICommand CutCommand
        {
            get { return _cutCommand ?? (_cutCommand = new RelayCommand(Cut, CanCut)); }
        }

        void Cut()
        {
            // Moves the selected data values into Scrapbook, keyed by row and column, and blanks
            // them; the indexer lets a repeated point overwrite its entry.
            Scrapbook.Clear();
            var oldTable = Table.Copy();
            foreach (var p in SelectedCells)
            {
                if (p.Y >= 1)
                {
                    Scrapbook[p] = Table.Rows[p.X][p.Y];
                    Table.Rows[p.X][p.Y] = string.Empty;
                }
            }
            Push(oldTable);
        }

        bool CanCut()
        {
            return SelectedItem != null && SelectedCells.Count > 0;
        }

        private RelayCommand _CopyCommand;
        public ICommand CopyCommand
        {
            get { return _CopyCommand ?? (_CopyCommand = new RelayCommand(Copy, CanCut)); }
        }

        void Copy()
        {
            // Replaces Scrapbook with the selected data values without changing the table;
            // Dictionary.Add throws if the same point appears twice in the selection.
            Scrapbook.Clear();
            foreach (var p in SelectedCells)
            {
                if (p.Y >= 1)
                {
                    Scrapbook.Add(p, Table.Rows[p.X][p.Y]);
                }
            }
        }

        private RelayCommand _PasteCommand;
        public ICommand PasteCommand
        {
            get { return _PasteCommand ?? (_PasteCommand = new RelayCommand(Paste, CanCut)); }
        }

        void Paste()
        {
            // Does nothing when Scrapbook is empty. Scrapbook belongs to the view model, not the
            // item, so values cut or copied from one table can be pasted into another.
            if (Scrapbook.Count > 0)
            {
                var oldTable = Table.Copy();
                var first = Scrapbook.OrderBy(kv => kv.Key.X).ThenBy(kv => kv.Key.Y).First();
                // The block is moved by the offset from the topmost scrapbook entry to the first
                // selected cell. Example: copied (2,3),(2,4) with (5,1) selected gives offset
                // (3,-2), so the values land at (5,1),(5,2).
                var deltaX = SelectedCells[0].X - first.Key.X;
                var deltaY = SelectedCells[0].Y - first.Key.Y;
                foreach (var kv in Scrapbook)
                {
                    var x = kv.Key.X + deltaX;
                    var y = kv.Key.Y + deltaY;

                    // Targets past the last row or column, or in the row-number column, are
                    // dropped.
                    if (x < Table.Rows.Count && y > 0 && y < Table.Columns.Count)
                    {
                        Table.Rows[x][y] = kv.Value;
                    }
                }
                Push(oldTable);
            }
        }

        private RelayCommand _clearCommand;
        public ICommand ClearCommand
        {
            // Enabled only when the table has at least one data column and one row.
            get { return _clearCommand ?? (_clearCommand = new RelayCommand(ClearAll, () => SelectedItem != null && Column > 0 && Row > 0)); }
        }

        void ClearAll()
        {
            // Resets the item to no data columns and no rows, then rebinds through a null
            // assignment because the item keeps the same DataTable; the snapshot pushed last makes
            // the reset undoable.
            var oldTable = Table.Copy();
            SelectedItem.Clear();
            Table = null;
            Table = SelectedItem.Table;
            this.RaisePropertyChanged("Column");
            this.RaisePropertyChanged("Row");
            Push(oldTable);
        }

        private RelayCommand _IncreaseColumnCommand;
        public ICommand IncreaseColumnCommand
        {
            // The increase and decrease commands go through the Column and Row setters, so each
            // step is clamped and recorded for undo.
            get { return _IncreaseColumnCommand ?? (_IncreaseColumnCommand = new RelayCommand(() => Column++, () => SelectedItem != null && Column < MaximumX)); }
        }

        private RelayCommand _DecreaseColumnCommand;
        public ICommand DecreaseColumnCommand
        {
            get { return _DecreaseColumnCommand ?? (_DecreaseColumnCommand = new RelayCommand(() => Column--, () => SelectedItem != null && Column > 0)); }
        }

        private RelayCommand _IncreaseRowCommand;
        public ICommand IncreaseRowCommand
        {
            get { return _IncreaseRowCommand ?? (_IncreaseRowCommand = new RelayCommand(() => Row++, () => SelectedItem != null && Row < MaximumY)); }
        }

        private RelayCommand _DecreaseRowCommand;
        public ICommand DecreaseRowCommand
        {
            get { return _DecreaseRowCommand ?? (_DecreaseRowCommand = new RelayCommand(() => Row--, () => SelectedItem != null && Row > 0)); }
        }

        private RelayCommand _UndoCommand;
        public ICommand UndoCommand
        {
            get { return _UndoCommand ?? (_UndoCommand = new RelayCommand(Undo, () => SelectedItem?.CanUndo ?? false)); }
        }

        void Undo()
        {
            // A snapshot undo replaces the item's DataTable with a new object, which the item
            // signals through NeedReloadTable; value-change undos edit the bound table in place.
            SelectedItem.Undo();
            if (SelectedItem.NeedReloadTable)
            {
                ReloadTable();
            }
        }

        private RelayCommand _RedoCommand;
        public ICommand RedoCommand
        {
            get { return _RedoCommand ?? (_RedoCommand = new RelayCommand(Redo, () => SelectedItem?.CanRedo ?? false)); }
        }

        void Redo()
        {
            SelectedItem.Redo();
            if (SelectedItem.NeedReloadTable)
            {
                ReloadTable();
            }
        }

        void ReloadTable()
        {
            // Rebinds the grid to the item's current table and re-announces its size; the null
            // assignment forces a notification when the reference is unchanged.
            Table = null;
            Table = SelectedItem.Table;
            this.RaisePropertyChanged("Column");
            this.RaisePropertyChanged("Row");
        }

        /// <summary>
        /// Maps (row, column) points to cell values for Cut, Copy and Paste; it is not cleared when
        /// the selected item changes.
        /// </summary>
        Dictionary<Point, object> Scrapbook { get; } = new Dictionary<Point, object>();
        #endregion
    }
}
