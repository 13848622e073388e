/*
 * Edits a table of states. Column 0 holds the state name, and the remaining columns, one per key
 * given to the constructor, hold path values, with "X" for a cleared cell. Commands add rows with
 * generated unique names, delete the rows of selected cells, set selected cells to "X" and empty
 * the table. The view keeps SelectionCells in step with its selection. Cell edits are checked in
 * CellEditEndingStep: name uniqueness is checked here, and other cells are passed to
 * OnStateItemChanged subscribers. CurrentCellChanged asks the view to move to a row's first column
 * after adds and deletes.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using Quaneno.QCode.Core;
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Controls;
using System.Windows.Input;

namespace Quaneno.QCode.Wpf.ViewModel.StateEditor
{
    /// <summary>
    /// The target position sent through CurrentCellChanged; SetCurrentCell always sets Col to 0.
    /// </summary>
    class CellInfo
    {
        public int Row { get; set; }
        public int Col { get; set; }
    }

    /// <summary>
    /// OnStateItemChanged subscribers set Valid to false to reject the edited text.
    /// </summary>
    class StateItem
    {
        public string Text { get; set; } = string.Empty;
        public bool Valid { get; set; } = true;
    }

    class StateEditorViewModel : ViewModelBase, IStateEditor
    {
        public event Action<DataRow> OnStateAdd;

        public event Action<StateItem> OnStateItemChanged;
        
        public event Action<CellInfo> CurrentCellChanged;

        public string DefaultStateName { get; set; } = string.Empty;
        
        private DataTable _table = new DataTable();

        /// <summary>
        /// Checked only by AddStateCommand; Add and Initialize do not check it.
        /// </summary>
        public int MaxRowCount { get; set; } = 255;

        public DataTable Table
        {
            get { return _table; }
            set
            {
                if (_table != value)
                {
                    _table = value;
                    RaisePropertyChanged(() => Table);
                }
            }
        }
        
        public int RowCount => this.Table.Rows.Count;
        /// <summary>
        /// Excludes the Name column.
        /// </summary>
        public int KeyCount => this.Table.Columns.Count - 1;

        public DataRowCollection Rows => this.Table.Rows;

        private object _SelectedItem;

        public object CurrentItem
        {
            get { return _SelectedItem; }
            set
            {
                if (_SelectedItem != value)
                {
                    _SelectedItem = value;
                    RaisePropertyChanged(() => CurrentItem);
                }
            }
        }

        private IList<DataGridCellInfo> _SelectionCells = new List<DataGridCellInfo>();

        public IList<DataGridCellInfo> SelectionCells
        {
            get { return _SelectionCells; }
            set
            {
                if (_SelectionCells != value)
                {
                    _SelectionCells = value;
                    RaisePropertyChanged(() => SelectionCells);
                }
            }
        }

       
        
        /// <summary>
        /// Numbering starts at 0: with DefaultStateName "S" the candidates are S0, S1 and so on,
        /// and with the empty default they are "0", "1" and so on.
        /// </summary>
        private string GetStateName()
        {
            int st = 0;
            string stateName = DefaultStateName + st.ToString(); 
            while (this.IsDuplicatedState(stateName))
            {
                stateName = DefaultStateName + (++st).ToString();
            }
            return stateName;
        }

        /// <summary>
        /// current is compared by reference with each row's name object, so passing a cell's own
        /// stored value skips that row; names are compared ignoring case.
        /// </summary>
        private bool IsDuplicatedState(string name, object current = null)
        {
            foreach(DataRow row in _table.Rows)
            {
                if(current != row[0] && string.Compare(name, row[0].ToString(),true) == 0)
                {
                    return true;
                }
            }
            return false;
        }

        public int ColumnCount => this.Table.Columns.Count;
         
        /// <summary>
        /// Column names must be distinct, because DataTable rejects a duplicate column name.
        /// </summary>
        public StateEditorViewModel(IEnumerable<string> keys)
        {
            this.Table.Columns.Add("Name");
            foreach (var key in keys)
            {
                this.Table.Columns.Add(key);
            }
        }

        public void Add(params object[] values)
        {
            this.Table.Rows.Add(values);

            if(values.Length > 0)
            {
                // The view is moved to the new row only when at least one value was given.
                SetCurrentCell(this.RowCount - 1);
            }            
        }

        /// <summary>
        /// Grid DisplayIndex is used as the table column index, which relies on display order
        /// matching table order; index 0, the name, is never overwritten.
        /// </summary>
        public void SetSelectionValue(string obj)
        {
            foreach (var item in this.SelectionCells)
            {
                DataRowView row = item.Item as DataRowView;
                int index = item.Column.DisplayIndex;
                if (index < 1) continue;
                row.Row[index] = obj;
            }
        }

        public void SetValue(DataGridCellInfo cell, string obj)
        { 
            DataRowView row = cell.Item as DataRowView;
            int index = cell.Column.DisplayIndex;
            if (index <= 0) return;
            row.Row[index] = obj;
        }

        private void SetCurrentCell(int row)
        {
            CurrentCellChanged?.Invoke(new CellInfo()
            {
                Row = row, Col = 0
            });
        }

        /// <summary>
        /// Missing paths are padded with "X", and paths beyond KeyCount are dropped. For example,
        /// with KeyCount 3 and two paths the row is [name, p0, p1, "X"].
        /// </summary>
        public void Initialize<T>(IEnumerable<IState<T>> items)
        {
            foreach (var item in items)
            {
                var list = new List<string>() { item.Name };
                for (int i = 0; i < this.KeyCount; i++)
                {
                    list.Add(i < item.Pathes.Count ? item.Pathes[i].ToString() : "X");
                }
                this.Table.Rows.Add(list.ToArray());
            }
        }

        private RelayCommand _addState = null;
        public ICommand AddStateCommand
        {
            get
            {
                return _addState ?? (_addState = new RelayCommand(AddState, ()=> RowCount < MaxRowCount));
            }
        }

        /// <summary>
        /// The row starts with only a name; OnStateAdd lets subscribers fill the remaining cells
        /// before the row becomes current.
        /// </summary>
        private void AddState()
        {
            this.Table.Rows.Add(new object[] { GetStateName() });

            OnStateAdd?.Invoke(this.Table.Rows[RowCount - 1]);

            CurrentItem = this.Table.Rows[RowCount - 1][0];

            SetCurrentCell(RowCount - 1);
        }

        private RelayCommand _deleteState = null;
        public ICommand DeleteStateCommand
        {
            get
            {
                return _deleteState ?? (_deleteState = new RelayCommand(DeleteState, () => SelectionCells.Count > 0));
            }
        }

        /// <summary>
        /// The loop keeps taking SelectionCells[0] until the list is empty, so it relies on a
        /// deleted row's cells leaving SelectionCells. minRow is the row of the first selected cell
        /// and is then clamped. For example, index 4 with 3 rows left becomes 2, and an empty table
        /// gives -1, so the view is not moved.
        /// </summary>
        private void DeleteState()
        {
            int minRow = -1;
            while (SelectionCells.Count > 0)
            {
                var cell = SelectionCells[0];
                var row = cell.Item as DataRowView;
                if (minRow == -1)
                {
                    minRow = this.Table.Rows.IndexOf(row.Row);
                }
                row.Delete();
            }

            minRow = minRow < RowCount ? minRow : RowCount - 1;

            if (minRow > -1)
            {
                SetCurrentCell(minRow);
            }
        }

        private RelayCommand _clearState = null;
        public ICommand ClearStateCommand
        {
            get
            {
                return _clearState ?? (_clearState = new RelayCommand(ClearState, () => SelectionCells.Count > 0));
            }
        }

        private void ClearState()
        {
            foreach (var cell in SelectionCells)
            {
                DataRowView row = cell.Item as DataRowView;
                if (row != null && cell.Column.DisplayIndex != 0)
                {
                    row.Row[cell.Column.DisplayIndex] = "X";
                }
            }
        }

        private RelayCommand _clear = null;
        public ICommand ClearCommand
        {
            get
            {
                // Removes every row; the columns stay.
                return _clear ?? (_clear = new RelayCommand(() => this.Table.Clear(), () => RowCount > 0));
            }
        }

        private RelayCommand<DataGridBeginningEditEventArgs> _cellBeginningEditCommand = null;
        public ICommand CellBeginningEditCommand
        {
            get
            {
                return _cellBeginningEditCommand ?? (_cellBeginningEditCommand = new RelayCommand<DataGridBeginningEditEventArgs>(CellBeginningEdit));
            }
        }

        /// <summary>
        /// Only a negative DisplayIndex is cancelled; the method is virtual so subclasses can
        /// restrict editing further.
        /// </summary>
        protected virtual void CellBeginningEdit(DataGridBeginningEditEventArgs e)
        {
            e.Cancel = e.Column.DisplayIndex < 0;
        }

        private RelayCommand<DataGridCellEditEndingEventArgs> _cellEditEndingCommand = null;
        public ICommand CellEditEndingCommand
        {
            get
            {
                return _cellEditEndingCommand ?? (_cellEditEndingCommand = new RelayCommand<DataGridCellEditEndingEventArgs>(CellEditEndingStep));
            }
        }

        /// <summary>
        /// Rejection writes the old value back into the editing TextBox instead of cancelling, so
        /// the grid commits the restored text. The old value is read from the table by row index
        /// and DisplayIndex. Blank text is always rejected. Name edits are rejected on a duplicate,
        /// which excludes the row's own name. Other cells are rejected when a subscriber clears
        /// Valid.
        /// </summary>
        private void CellEditEndingStep(DataGridCellEditEndingEventArgs e)
        {
            TextBox txt = e.EditingElement as TextBox;
            string newValue = txt.Text;
            object oldvalue = this.Table.Rows[e.Row.GetIndex()][e.Column.DisplayIndex];

            if (string.IsNullOrWhiteSpace(newValue))
            {
                txt.Text = oldvalue.ToString();
                return;
            }

            if (e.Column.DisplayIndex == 0)
            {
                if(IsDuplicatedState(newValue, oldvalue))
                {
                    MessageService.Show("M0029", newValue);
                    txt.Text = oldvalue.ToString();
                    return;
                }
            }
            else
            {
                var info = new StateItem() { Text = txt.Text };
                OnStateItemChanged?.Invoke(info);
                if (!info.Valid)
                {
                    txt.Text = oldvalue.ToString();
                    return;
                }
            }
        }
    }
}
