/*
 * View model for a grid editor that keeps row labels in RowHeaders, column headers in
 * ColumnHeaders and cell values in Items, a flat list in row-major order (index = row × column
 * count + column). Row, column, value and clipboard edits change these collections and record an
 * IUndoRedoCommand through Push, which also empties the redo history. Count holds the number of
 * rows and drives ControlHeight, while ControlWidth follows the column count. GetData reads the
 * grid back as RowData. Commands are RelayCommands built on first access, and their can-execute
 * checks read the selection, the collections and the two stacks.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using Quaneno.QCode.Wpf.ViewModel.MarkState.Grid.Cell;
using Quaneno.QCode.Wpf.ViewModel.MarkState.Grid.UndoRedo;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Quaneno.QCode.Wpf.ViewModel.MarkState.Grid {
    public class GridViewModel : ViewModelBase {

        /// <summary>
        /// Handed unchanged to the constructor of every ValueCell created in this class.
        /// </summary>
        public Func<string,string,bool> ContainsPath{get;set;}


        /// <summary>
        /// Raised for each cell created by DoAdd and ReplaceColumns, but not for cells created by
        /// Add.
        /// </summary>
        public event Action<ValueCell> OnAddCell;

        int _Count = 0;

        /// <summary>
        /// Setting a new value recomputes ControlHeight as Count × CellHeight; for example, if
        /// CellBase.CellHeigh were 20, then 10 rows give 10 × 21 = 210.
        /// </summary>
        public int Count {
            get {
                return _Count;
            }
            set {
                if (_Count != value) {
                    _Count = value;
                    ControlHeight = _Count * CellHeight;
                    this.RaisePropertyChanged("Count");
                }
            }
        }


        /// <summary>
        /// GetLabel combines this with a numeric suffix to name new rows, as in "NoteOn_0".
        /// </summary>
        public string PresetName { get; set; } = "NoteOn";
        /// <summary>
        /// When not blank, new cells from DoAdd and ReplaceColumns get the text PresetPath followed
        /// by their 1-based column number; otherwise they get "X".
        /// </summary>
        public string PresetPath { get; set; } = string.Empty;

        /// <summary>
        /// One unit larger than the cell's own size, and used as the step when computing
        /// ControlWidth and ControlHeight.
        /// </summary>
        public static int CellWidth { get { return CellBase.CellWidth + 1; } }
        public static int CellHeight { get { return CellBase.CellHeigh + 1; } }

        public ObservableCollection<LabelCell> RowHeaders { get; } = new ObservableCollection<LabelCell>();
        public ObservableCollection<HeaderCell> ColumnHeaders { get; } = new ObservableCollection<HeaderCell>();
        public ObservableCollection<ValueCell> Items { get; } = new ObservableCollection<ValueCell>();

        /// <summary>
        /// Most recent edit on top; Undo moves entries from here to RedoStack, and Redo moves them
        /// back.
        /// </summary>
        private Stack<IUndoRedoCommand> UndoStack { get; } = new Stack<IUndoRedoCommand>();
        private Stack<IUndoRedoCommand> RedoStack { get; } = new Stack<IUndoRedoCommand>();
        /// <summary>
        /// Read by the edit, remove and clipboard commands; SelectAll fills it, and the remove
        /// paths clear it or drop removed cells from it.
        /// </summary>
        internal IList<ValueCell> SelectedCells { get; } = new List<ValueCell>();

        double _ControlWidth = 0;

        public double ControlWidth {
            get {
                return _ControlWidth;
            }
            set {
                if (_ControlWidth != value) {
                    _ControlWidth = value;
                    this.RaisePropertyChanged("ControlWidth");
                }
            }
        }

        double _ControlHeight = 0;

        public double ControlHeight {
            get {
                return _ControlHeight;
            }
            set {
                if (_ControlHeight != value) {
                    _ControlHeight = value;
                    this.RaisePropertyChanged("ControlHeight");
                }
            }
        }

        /// <summary>
        /// Walks Count rows and reads Items at row-major positions, so it needs RowHeaders to hold
        /// Count entries and Items to hold Count × column-count entries; blank or whitespace cells
        /// are exported as "X".
        /// </summary>
        public IList<RowData> GetData() {
            var list = new List<RowData>();
            if (Count > 0) {
                for (int i = 0; i < Count; i++) {
                    var rowData = new RowData() { Label = RowHeaders[i].Text };
                    for (int j = 0; j < ColumnHeaders.Count; j++) {
                        var text = Items[j + ColumnHeaders.Count * i].Text.Trim();
                        if (string.IsNullOrWhiteSpace(text)) {
                            text = "X";
                        }
                        rowData.Values.Add(text);
                    }
                    list.Add(rowData);
                }
            }
            return list;
        }

        /// <summary>
        /// Clears RedoStack because a new edit makes any undone history unreachable.
        /// </summary>
        internal void Push(IUndoRedoCommand com) {
            UndoStack.Push(com);
            RedoStack.Clear();
        }

        /// <summary>
        /// Pops the latest undo entry and wraps it, together with the given commands, into one
        /// combined entry so a single Undo reverts all of them; UndoStack must not be empty, since
        /// Stack.Pop throws InvalidOperationException when it is.
        /// </summary>
        internal void CombinePush(params IUndoRedoCommand[] array) {
            var com = new UndoRedoCombineCommand();
            com.AddCommand(UndoStack.Pop());
            foreach (var item in array) {
                com.AddCommand(item);
            }
            Push(com);
        }

        /// <summary>
        /// Writes the same text into every selected cell and records each cell's Index with its old
        /// and new text in one undo entry; an empty selection records nothing.
        /// </summary>
        internal void ModifyValue(string obj) {
            if (SelectedCells?.Count > 0) {
                var com = new UndoRedoCommand_ValueChange(this);
                foreach (var item in SelectedCells) {
                    com.Data.Add(new UndoRedo.ValueData { OldValue = item.Text, NewValue = obj, Index = item.Index });
                    item.Text = obj;
                }
                Push(com);
            }
        }

        /// <summary>
        /// Set by SelectAll to the first item.
        /// </summary>
        internal ValueCell CurrentCell { get; set; } = null;

        /// <summary>
        /// Appends headers without an undo record; ControlWidth is based only on the count of keys
        /// passed in, and null keys become empty text.
        /// </summary>
        internal void AddColumns(IList<string> keys) {
            ControlWidth = keys.Count * CellWidth;
            for (int i = 0; i < keys.Count; i++) {
                ColumnHeaders.Add(new HeaderCell {
                    Text = keys[i] ?? "",
                    Location = new Point(i, 0),
                });
            }
        }

        /// <summary>
        /// Appends one row without an undo record and without raising OnAddCell; signals fill the
        /// columns in order, columns past the end of signals get default cells, and extra signals
        /// are ignored.
        /// </summary>
        internal void Add(string label, IList<string> signals) {
            RowHeaders.Add(new LabelCell {
                Text = label,
                Location = new Point(0, RowHeaders.Count),
            });
            for (int i = 0; i < ColumnHeaders.Count; i++) {
                if (i < signals.Count) {
                    Items.Add(new ValueCell(this, ContainsPath) {
                        Location = new Point(i, Count),
                        Text = signals[i],
                    });
                } else {
                    Items.Add(new ValueCell(this, ContainsPath) {
                        Location = new Point(i, Count),
                    });
                }


            }
            // Incremented only after the cells are added, so they take the old Count as their row,
            // which means Count must equal the row count before the call.
            Count++;
        }

        /// <summary>
        /// Brings Count back in line with RowHeaders and renumbers row positions after removals;
        /// each item's row is its index divided by the column count, so with 3 columns Items[7]
        /// gets row 2, while its column is left unchanged.
        /// </summary>
        internal void ReSize() {
            Count = RowHeaders.Count;
            for (int i = 0; i < RowHeaders.Count; i++) {
                if (RowHeaders[i].Location.Y != i) {
                    RowHeaders[i].Location = new Point(0, i);
                }
            }

            for (int i = 0; i < Items.Count; i++) {
                int x = i / ColumnHeaders.Count;
                if (Items[i].Location.Y != x) {
                    Items[i].Location = new Point(Items[i].Location.X, x);
                }
            }
        }

        /// <summary>
        /// Swaps the column headers inside one undo entry that keeps the old and new headers and
        /// the cells removed or added.
        /// </summary>
        internal void ReplaceColumns(IList<string> keys) {
            var com = new UndoRedoCommand_ReplaceColumn(this);
            com.OldColmns.AddRange(ColumnHeaders);
            ColumnHeaders.Clear();
            ControlWidth = keys.Count * CellWidth;
            for (int i = 0; i < keys.Count; i++) {
                ColumnHeaders.Add(new HeaderCell {
                    Text = keys[i] ?? "",
                    Location = new Point(i, 0),
                });
            }
            com.NewColmns.AddRange(ColumnHeaders);
            // Trimming runs only when there are more cells than the new grid can hold, and it
            // drops every cell whose column is at or beyond the new column count.
            if (Items.Count > ColumnHeaders.Count * RowHeaders.Count) {
                // The loop runs backwards so RemoveAt does not shift cells that have not been
                // visited yet, and Insert(0, …) keeps RemoveItems in ascending original order.
                for (int i = Items.Count - 1; i >= 0; i--) {
                    if (Items[i].Location.X >= ColumnHeaders.Count) {
                        com.RemoveItems.Insert(0, Items[i]);
                        Items.RemoveAt(i);
                    }
                }
            }
            if (Items.Count < ColumnHeaders.Count * Count) {
                // oldX is the existing number of columns per row; with 2 rows × 3 columns and 5
                // new keys, oldX = 3, and the new cells are inserted at indexes 3 and 4 for row 0,
                // then 8 and 9 for row 1.
                var oldX = Items.Count / Count;
                for (int i = 0; i < Count; i++) {
                    for (int j = oldX; j < ColumnHeaders.Count; j++) {
                        var item = new ValueCell(this, ContainsPath) {
                            Text = string.IsNullOrWhiteSpace(PresetPath) ? "X" : $"{PresetPath}{ j + 1}",
                            Location = new Point(j, i),
                        };
                        Items.Insert(i * ColumnHeaders.Count + j, item);
                        OnAddCell?.Invoke(item);
                        com.AddItems.Add(item);
                    }
                }
            }
            Push(com);
        }

        /// <summary>
        /// Only sets IsSelected; unlike SelectAll, it leaves SelectedCells and CurrentCell
        /// untouched.
        /// </summary>
        internal void SelectedAll() {
            foreach (var item in Items) {
                item.IsSelected = true;
            }
        }


        private IList<CopyCell> _CopyCells = null;

        public IList<CopyCell> CopyCells {
            get {
                // Created on first read, so callers never see null unless null is assigned through
                // the setter.
                return _CopyCells ?? (_CopyCells = new List<CopyCell>());
            }
            set {
                _CopyCells = value;
            }
        }

        private ICommand _AddCommand = null;

        public ICommand AddCommand {
            get {

                if (_AddCommand == null) {
                    _AddCommand = new RelayCommand(DoAdd, CanAdd);
                }
                return _AddCommand;
            }
        }

        private bool CanAdd() {
            // Caps the grid at 3000 rows.
            return RowHeaders.Count < 3000;
        }

        /// <summary>
        /// Appends a row with a unique label and prefilled cells, and records the label and cells
        /// in a single Add undo entry.
        /// </summary>
        private void DoAdd() {
            var undoCom = new UndoRedoCommand_Add(this);
            undoCom.Label = new LabelCell { Text = GetLabel(), Location = new Point(0, RowHeaders.Count) };
            RowHeaders.Add(undoCom.Label);
            for (int i = 0; i < ColumnHeaders.Count; i++) {
                var item = new ValueCell(this,ContainsPath) {
                    Text = string.IsNullOrWhiteSpace(PresetPath) ? "X" : $"{PresetPath}{ i + 1}",
                    Location = new Point(i, Count),
                };
                undoCom.Items.Add(item);
                Items.Add(item);
                OnAddCell?.Invoke(item);
            }
            Count++;
            Push(undoCom);
        }

        /// <summary>
        /// Returns the first free suffix counting up from 0; for example, if NoteOn_0 and NoteOn_1
        /// exist, it returns NoteOn_2.
        /// </summary>
        private string GetLabel() {
            var i = 0;
            var result = $"{PresetName}_{i}";
            while (ContainsLabel(result)) {
                i++;
                result = $"{PresetName}_{i}";
            }
            return result;
        }

        private bool ContainsLabel(string label) {
            foreach (var item in RowHeaders) {
                // The comparison is trimmed and case-insensitive, so " noteon_0" counts as taken
                // when "NoteOn_0" exists.
                if (string.Compare(item.Text.Trim(), label.Trim(), true) == 0) {
                    return true;
                }
            }
            return false;
        }

        #region Remove
        private ICommand _RemoveCommand = null;

        public ICommand RemoveCommand {
            get {

                if (_RemoveCommand == null) {
                    _RemoveCommand = new RelayCommand(Remove, CanRemove);
                }
                return _RemoveCommand;
            }
        }

        private bool CanRemove() {
            return RowHeaders.Count > 0 || SelectedCells.Count > 0;
        }

        /// <summary>
        /// A selection takes priority: all rows that contain selected cells are removed; without a
        /// selection, only the last row is removed.
        /// </summary>
        private void Remove() {
            if (SelectedCells.Count > 0) {
                RemoveSelected();
                return;
            }
            if (RowHeaders.Count > 0) {
                RemoveRow();
                return;
            }
        }


        /// <summary>
        /// Removes every row that contains a selected cell, with all removed cells and labels kept
        /// in one undo entry.
        /// </summary>
        private void RemoveSelected() {
            var ordered = SelectedCells.OrderBy(f => f.Location.Y);
            var com = new UndoRedoCommand_Rmove(this);
            foreach (var item in ordered) {
                // Skips cells whose row was already removed through another selected cell in the
                // same row.
                if (Items.Contains(item)) {
                    // The row is found from the cell's current position in Items rather than from
                    // Location.Y, because earlier removals shift rows while Location stays stale
                    // until ReSize.
                    var y = Items.IndexOf(item) / ColumnHeaders.Count;
                    for (int i = 0; i < ColumnHeaders.Count; i++) {
                        // Removing at the row's first index once per column takes out the whole
                        // row, since each later cell slides down into that index.
                        com.RemoveItems.Add(Items[y * ColumnHeaders.Count]);
                        Items.RemoveAt(y * ColumnHeaders.Count);
                    }
                    com.RemoveLabels.Add(RowHeaders[y]);
                    RowHeaders.RemoveAt(y);
                }
            }
            SelectedCells.Clear();
            ReSize();
            Push(com);

        }

        /// <summary>
        /// Expects at least one row, which Remove guarantees; it also drops the removed cells from
        /// SelectedCells.
        /// </summary>
        private void RemoveRow() {
            var com = new UndoRedoCommand_Rmove(this);
            var labelIndex = RowHeaders.Count - 1;
            com.RemoveLabels.Add(RowHeaders[labelIndex]);
            RowHeaders.RemoveAt(labelIndex);
            for (int i = 0; i < ColumnHeaders.Count; i++) {
                var cell = Items[labelIndex * ColumnHeaders.Count];
                com.RemoveItems.Add(cell);
                Items.Remove(cell);
                if (SelectedCells.Contains(cell)) {
                    SelectedCells.Remove(cell);
                }
            }
            ReSize();
            Push(com);
        }

        #endregion

        #region RemoveAll
        private ICommand _RemoveAllCommand = null;

        public ICommand RemoveAllCommand {
            get {

                if (_RemoveAllCommand == null) {
                    _RemoveAllCommand = new RelayCommand(RemoveAll, CanRemoveAll);
                }
                return _RemoveAllCommand;
            }
        }

        private bool CanRemoveAll() {
            return Items.Count > 0;
        }

        /// <summary>
        /// Keeps ColumnHeaders and records every cell and label so the removal can be undone.
        /// </summary>
        private void RemoveAll() {
            var com = new UndoRedoCommand_Rmove(this);
            com.RemoveItems.AddRange(Items);
            com.RemoveLabels.AddRange(RowHeaders);
            SelectedCells.Clear();
            RowHeaders.Clear();
            Items.Clear();
            Count = 0;
            Push(com);
        }
        #endregion

        #region Undo
        private ICommand _UndoCommand = null;

        public ICommand UndoCommand {
            get {

                if (_UndoCommand == null) {
                    _UndoCommand = new RelayCommand(Undo, CanUndo);
                }
                return _UndoCommand;
            }
        }

        private bool CanUndo() {
            return UndoStack.Count > 0;
        }

        private void Undo() {
            if (UndoStack.Count > 0) {
                var com = UndoStack.Pop();
                com.Undo();
                RedoStack.Push(com);
            }
        }
        #endregion

        #region Redo
        private ICommand _RedoCommand = null;

        public ICommand RedoCommand {
            get {

                if (_RedoCommand == null) {
                    _RedoCommand = new RelayCommand(Redo, CanRedo);
                }
                return _RedoCommand;
            }
        }

        private bool CanRedo() {
            return RedoStack.Count > 0;
        }

        private void Redo() {
            if (RedoStack.Count > 0) {
                var com = RedoStack.Pop();
                com.Redo();
                UndoStack.Push(com);

            }
        }

        #endregion

        #region Clear
        private ICommand _ClearCommand = null;

        public ICommand ClearCommand {
            get {

                if (_ClearCommand == null) {
                    // Shares CanCut, so it is enabled only while cells are selected.
                    _ClearCommand = new RelayCommand(Clear, CanCut);
                }
                return _ClearCommand;
            }
        }

        /// <summary>
        /// Empties each selected cell and records each cell's old text in one undo entry.
        /// </summary>
        private void Clear() {
            var com = new UndoRedoCommand_ValueChange(this);
            foreach (var item in SelectedCells) {
                com.Data.Add(new UndoRedo.ValueData { OldValue = item.Text, NewValue = string.Empty, Index = item.Index });
                item.Text = string.Empty;
            }
            Push(com);
        }
        #endregion

        #region SelectAll
        private ICommand _SelectAllCommand = null;

        public ICommand SelectAllCommand {
            get {

                if (_SelectAllCommand == null) {
                    _SelectAllCommand = new RelayCommand(SelectAll, () => {
                        return Items.Count > 0;
                    });
                }
                return _SelectAllCommand;
            }
        }

        /// <summary>
        /// Rebuilds SelectedCells from every item and makes the first item current; the can-execute
        /// check ensures Items is not empty.
        /// </summary>
        private void SelectAll() {
            SelectedCells.Clear();
            foreach (var item in Items) {
                item.IsSelected = true;
                SelectedCells.Add(item);
            }
            CurrentCell = Items[0];
        }
        #endregion

        #region Cut
        private ICommand _CutCommand = null;

        public ICommand CutCommand {
            get {

                if (_CutCommand == null) {
                    _CutCommand = new RelayCommand(Cut, CanCut);
                }
                return _CutCommand;
            }
        }

        private bool CanCut() {
            return SelectedCells?.Count > 0;
        }

        private void Cut() {
            // Copy must run first so CopyCells holds the texts before Clear erases them.
            Copy();
            Clear();
        }
        #endregion

        #region Copy
        private ICommand _CopyCommand = null;

        public ICommand CopyCommand {
            get {

                if (_CopyCommand == null) {
                    _CopyCommand = new RelayCommand(Copy, CanCut);
                }
                return _CopyCommand;
            }
        }

        /// <summary>
        /// Stores the position and text of each selected cell, replacing the previous clipboard
        /// contents.
        /// </summary>
        private void Copy() {
            CopyCells.Clear();
            foreach (var item in SelectedCells) {
                CopyCells.Add(new CopyCell {
                    Row = item.Location.Y,
                    Column = item.Location.X,
                    Value = item.Text,
                });
            }
        }
        #endregion

        #region Paste
        private ICommand _PasteCommand = null;

        public ICommand PasteCommand {
            get {
                if (_PasteCommand == null) {
                    _PasteCommand = new RelayCommand(Paste, CanPaste);
                }
                return _PasteCommand;
            }
        }

        private bool CanPaste() {
            if (Items.Count > 0) {
                if (SelectedCells?.Count > 0) {
                    return CopyCells?.Count > 0;
                }
            }
            return false;
        }

        private void Paste() {
            var com = new UndoRedoCommand_ValueChange(this);
            // The anchor is the topmost, then leftmost, selected cell; the copied cells are sorted
            // the same way, so the first copied value lands on the anchor and the rest keep their
            // offsets relative to it.
            var first = SelectedCells.OrderBy(f => f.Location.Y).ThenBy(x => x.Location.X).First();
            var ordered = CopyCells.OrderBy(f => f.Row).ThenBy(x => x.Column).ToList();
            com.Data.Add(new UndoRedo.ValueData { OldValue = first.Text, NewValue = ordered[0].Value, Index = first.Index });
            first.Text = ordered[0].Value;
            for (int i = 1; i < ordered.Count; i++) {
                var offsetRow = ordered[i].Row - ordered[0].Row;
                var offsetCol = ordered[i].Column - ordered[0].Column;

                // Converts the offset into a row-major index, e.g. anchor (1,2), offset (1,1), 4
                // columns gives (3)*4+2 = 14. Positions outside the grid, including columns past
                // either edge, are skipped.
                var x = (int)((first.Location.Y + offsetRow) * ColumnHeaders.Count + first.Location.X + offsetCol);
                var col = first.Location.X + offsetCol;
                if(x >= 0 && x < Items.Count && col >= 0 && col < ColumnHeaders.Count) {
                    var cell = Items[x];
                    com.Data.Add(new UndoRedo.ValueData { OldValue = cell.Text, NewValue = ordered[i].Value, Index = x });
                    cell.Text = ordered[i].Value;
                }
               
            }
            // The whole paste goes into one undo entry.
            Push(com);
        }
        #endregion

        private ICommand _ScrollChangedCommand = null;

        public ICommand ScrollChangedCommand {
            get {

                if (_ScrollChangedCommand == null) {
                    _ScrollChangedCommand = new RelayCommand<ScrollChangedEventArgs>(ScrollChanged);
                }
                return _ScrollChangedCommand;
            }
        }

        /// <summary>
        /// Gives column headers the horizontal scroll offset and row headers the vertical one.
        /// </summary>
        private void ScrollChanged(ScrollChangedEventArgs e) {
            foreach (var item in ColumnHeaders) {
                item.Offset = e.HorizontalOffset;
            }
            foreach (var item in RowHeaders) {
                item.Offset = e.VerticalOffset;
            }
        }
    }

    /// <summary>
    /// Row and Column are doubles because they are copied straight from a cell's Location.
    /// </summary>
    public class CopyCell {
        public string Value { get; set; } = null;
        public double Row { get; set; } = 0;
        public double Column { get; set; } = 0;
    }

    /// <summary>
    /// One exported row: its label plus one value per column.
    /// </summary>
    public class RowData {
        public string Label { get; set; }
        public IList<string> Values { get; } = new List<string>();
    }
}
