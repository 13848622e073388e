/*
 * Holds one named table for the grid: a DataTable whose first column, named Table, carries each
 * row's index and whose further columns hold the data, plus the stored cell selection and undo and
 * redo stacks. Column and Row resize the DataTable to match, Push records an edit and clears the
 * redo stack, and Undo and Redo either swap in a copied snapshot or let the command edit the table
 * in place. Renaming runs through IsEditable, which saves the name on entry and, on exit, checks
 * it against the naming rule and against the other items in Owner.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Data;
using System.Windows.Input;
using System.Drawing;
using System.Text.RegularExpressions;

using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;

namespace Quaneno.QCode.Wpf.ViewModel.Table
{
    public class TableItem : ViewModelBase
    {
        private string _name = string.Empty;
        /// <summary>
        /// Snapshot undo and redo replace this object, so code holding the old reference must read
        /// it again.
        /// </summary>
        public DataTable Table { get; private set; } = new DataTable();
        public List<Point> SelectedCells { get; set; } = new List<Point>();
        private Stack<IUndoRedoCommand> UndoStack { get; } = new Stack<IUndoRedoCommand>();
        private Stack<IUndoRedoCommand> RedoStack { get; } = new Stack<IUndoRedoCommand>();

        public TableItem(IEnumerable<TableItem> owner)
        {
            Owner = owner;
            // This label column keeps Column equal to Table.Columns.Count - 1.
            Table.Columns.Add("Table");
        }

        public static TableItem Create(IEnumerable<TableItem> owner, DataTable table)
        {
            // Row is set before Column, so rows are first added with only the label column, then
            // the data columns are added. Each source value moves one column right: a 2 by 3
            // source gives 2 rows and columns Table, 0, 1, 2, with source [1][2] landing at
            // [1][3].
            var item = new TableItem(owner) { Name = table.TableName, Row = table.Rows.Count, Column = table.Columns.Count };
            for (var y = 0; y < table.Rows.Count; y++)
            {
                for (var x = 0; x < table.Columns.Count; x++)
                {
                    item.Table.Rows[y][x + 1] = table.Rows[y][x];
                }
            }
            return item;
        }

        public override string ToString()
        {
            return string.Format("{0}: Count = {1}", Name, SelectedCells.Count);
        }

        public IEnumerable<TableItem> Owner { get; }
        public string Name
        {
            get { return _name; }
            set
            {
                if (_name != value)
                {
                    _name = value;
                    this.RaisePropertyChanged("Name");
                }
            }
        }
        string PreName { get; set; }
        /// <summary>
        /// Rejects a blank name, a name that is not a letter or underscore followed by letters,
        /// digits or underscores, and a name equal, ignoring case, to another item's in Owner; each
        /// rejection shows a message.
        /// </summary>
        bool IsLegal()
        {
            if (string.IsNullOrWhiteSpace(Name))
            {
                MessageService.Show("M0017");
                return false;
            }
            if (!Regex.IsMatch(Name, "^[a-zA-Z_][a-zA-Z0-9_]*$"))
            {
                MessageService.Show("M0017");
                return false;
            }
            foreach (var item in Owner)
            {
                if (item != this)
                {
                    if (string.Compare(item.Name, Name, true) == 0)
                    {
                        MessageService.Show("M0025");
                        return false;
                    }
                }
            }
            return true;
        }

        private int _Column;
        public int Column
        {
            get { return _Column; }
            set
            {
                if (_Column != value)
                {
                    _Column = value;
                    // Column names count data columns from 0, so growing from 0 to 3 adds 0, 1 and
                    // 2; shrinking removes from the end and drops those values. No change is
                    // raised here; TableGridViewModel announces Column.
                    while (Table.Columns.Count - 1 < value)
                    {
                        Table.Columns.Add((Table.Columns.Count - 1).ToString());
                    }

                    while (Table.Columns.Count - 1 > value)
                    {
                        Table.Columns.RemoveAt(Table.Columns.Count - 1);
                    }
                }
            }
        }

        private int _Row;
        public int Row
        {
            get { return _Row; }
            set
            {
                if (_Row != value)
                {
                    _Row = value;
                    while (Table.Rows.Count < value)
                    {
                        // Each new row gets its index in the label column; rows are removed from
                        // the end.
                        Table.Rows.Add(Table.Rows.Count);
                    }

                    while (Table.Rows.Count > value)
                    {
                        Table.Rows.RemoveAt(Table.Rows.Count - 1);
                    }
                }
            }
        }

        private bool _isSelected;
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                if (_isSelected != value)
                {
                    _isSelected = value;
                    this.RaisePropertyChanged("IsSelected");
                }
            }
        }

        private bool _isEditable;
        public bool IsEditable
        {
            get { return _isEditable; }
            set
            {
                if (_isEditable != value)
                {
                    // Entering edit remembers the name; leaving it validates the current name and
                    // puts the remembered one back if validation fails.
                    if (value)
                    {
                        PreName = Name;
                    }
                    else if (!IsLegal())
                    {
                        Name = PreName;
                    }
                    _isEditable = value;
                    this.RaisePropertyChanged("IsEditable");
                }
            }
        }

        /// <summary>
        /// 重置表格.
        /// </summary>
        public void Clear()
        {
            // Table.Clear drops the rows, then Column and Row set to 0 remove the data columns and
            // bring the counters to match.
            SelectedCells.Clear();
            Table.Clear();
            Column = 0;
            Row = 0;
        }

        public TableItem Clone()
        {
            // The copied table already has the right shape, so the Column and Row setters in the
            // initializer only update the counters; the copy shares Owner and starts with empty
            // undo history.
            return new TableItem(Owner) { Name = Name, Table = Table.Copy(), SelectedCells = SelectedCells.ToList(), Column = Column, Row = Row };
        }

        public void Push(IUndoRedoCommand com)
        {
            // A new edit makes the redo history invalid, so it is cleared.
            UndoStack.Push(com);
            RedoStack.Clear();
        }

        public bool CanUndo { get { return UndoStack.Count > 0; } }
        public void Undo()
        {
            if (CanUndo)
            {
                var com = UndoStack.Pop();
                var temp = com as UndoRedoCommand;
                if (temp != null)
                {
                    // Snapshot commands restore a copy of Old, so the stored snapshot stays intact
                    // for a later redo; the counters are set from the restored table's shape
                    // through the backing fields, bypassing the setters that would resize it.
                    NeedReloadTable = true;
                    this.Table = temp.Old.Copy();
                    this.SelectedCells = temp.SelectedCells.ToList();
                    _Column = this.Table.Columns.Count - 1;
                    _Row = this.Table.Rows.Count;
                }
                else
                {
                    // Other commands undo themselves against the current table in place.
                    NeedReloadTable = false;
                    com.Undo(this.Table);
                }
                RedoStack.Push(com);
            }
        }

        public bool CanRedo { get { return RedoStack.Count > 0; } }
        public void Redo()
        {
            if (CanRedo)
            {
                var com = RedoStack.Pop();
                var temp = com as UndoRedoCommand;
                if (temp != null)
                {
                    NeedReloadTable = true;
                    this.Table = temp.New.Copy();
                    this.SelectedCells = temp.SelectedCells.ToList();
                    _Column = this.Table.Columns.Count - 1;
                    _Row = this.Table.Rows.Count;
                }
                else
                {
                    com.Redo(this.Table);
                }
                UndoStack.Push(com);
            }
        }

        public bool NeedReloadTable { get; private set; }

        private ICommand _doubleClickCommand;
        public ICommand DoubleClickCommand
        {
            get { return _doubleClickCommand ?? (_doubleClickCommand = new RelayCommand<System.Windows.Input.MouseButtonEventArgs>(DoubleClick)); }
        }

        void DoubleClick(System.Windows.Input.MouseButtonEventArgs e)
        {
            // Only a double click starts renaming.
            if (e.ClickCount == 2)
            {
                IsEditable = true;
            }
        }
    }
}
