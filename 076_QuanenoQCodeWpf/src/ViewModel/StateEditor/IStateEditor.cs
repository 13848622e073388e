/*
 * Declares a state table editor backed by a System.Data DataTable and edited through WPF DataGrid
 * cell selection. Row, column and key counts and the Rows collection are read-only. Commands cover
 * adding, deleting and clearing states and the start and end of a cell edit. Three events report
 * an added DataRow, a changed StateItem and a new current cell.
 */
using Quaneno.QCode.Core;
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Controls;
using System.Windows.Input;

namespace Quaneno.QCode.Wpf.ViewModel.StateEditor
{
    interface IStateEditor
    {
        event Action<DataRow> OnStateAdd;
        event Action<StateItem> OnStateItemChanged;
        event Action<CellInfo> CurrentCellChanged;
        DataTable Table { get; set; }
        IList<DataGridCellInfo> SelectionCells { get; set; }
        Int32 RowCount { get; }
        Int32 ColumnCount { get; }
        Int32 KeyCount { get; }
        String DefaultStateName { get; set; }
        DataRowCollection Rows { get; }

        ICommand AddStateCommand { get; }
        ICommand ClearCommand { get; }
        ICommand DeleteStateCommand { get; }
        ICommand ClearStateCommand { get; }
        ICommand CellBeginningEditCommand { get; }
        ICommand CellEditEndingCommand { get; }

        void SetSelectionValue(String obj);
        void SetValue(DataGridCellInfo cell, String obj);
        /// <summary>
        /// Generic over the state value type T, so one editor can load IState&lt;T&gt; items of any
        /// value type.
        /// </summary>
        void Initialize<T>(IEnumerable<IState<T>> items);
        void Add(params Object[] values);
    }
}
