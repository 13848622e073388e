/*
 * Keeps the matrix's output pin headers (XCells, one per column) and input pin headers (YCells,
 * one per row), and rebuilds one flat Cells collection laid out as a grid. The grid puts the info
 * cell at (0,0), numbered headers in row 0 and column 0, pin headers in row 1 and column 1, and
 * body cells from (2,2). The commands add, insert, remove and clear pin headers, and each change
 * re-runs the layout. RemovedCell and AddCell let the owner take back a header's pin or hand one
 * to a new header. SelectedCell tracks one pin header and keeps its Selected flag in step.
 * Initialize is expected first, to fill the lists from existing pins.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using Quaneno.QCode.Core;
using Quaneno.QCode.Wpf.ViewModel.MatrixKey.MatrixCell;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace Quaneno.QCode.Wpf.ViewModel.MatrixKey {
    public class MatrixPadViewModel : ViewModelBase {
        /// <summary>
        /// 被選取的按鈕
        /// </summary>
        private MatrixPinHeaderCell _selectedCell;
        /// <summary>
        /// Raised with a header whose pin is being given up, so the owner can offer that pin again.
        /// </summary>
        public event EventHandler<RemoveCellEventArgs> RemovedCell;
        /// <summary>
        /// Raised for a newly added empty header, so the owner can assign it a free pin.
        /// </summary>
        public event EventHandler<AddCellEventArgs> AddCell;
        /// <summary>
        /// Until Initialize runs, the grid holds only the info cell.
        /// </summary>
        public MatrixPadViewModel() {
            _cells.Add(InfoCell);
        }

        private List<MatrixPinHeaderCell> _xCells = new List<MatrixPinHeaderCell>();
        /// <summary>
        /// 輸出PIN
        /// </summary>
        public List<MatrixPinHeaderCell> XCells {
            get { return _xCells; }
            // Only assigning a new list re-runs the layout. Initialize and the commands change the
            // list in place, so they call OnXYChanged themselves.
            set {
                if (_xCells != value) {
                    _xCells = value;
                    RaisePropertyChanged(nameof(XCells));
                    OnXYChanged();
                }
            }
        }
        private List<MatrixPinHeaderCell> _yCells = new List<MatrixPinHeaderCell>();
        /// <summary>
        /// 輸入PIN
        /// </summary>
        public List<MatrixPinHeaderCell> YCells {
            get { return _yCells; }
            set {
                if (_yCells != value) {
                    _yCells = value;
                    RaisePropertyChanged(nameof(YCells));
                    OnXYChanged();
                }
            }
        }

        /// <summary>
        /// The same info cell is reused by every rebuild; only its Text changes.
        /// </summary>
        private MatrixInfoCell InfoCell { get; } = new MatrixInfoCell {
            Location = new Point(0, 0)
        };

        private ObservableCollection<MatrixCellBase> _cells = new ObservableCollection<MatrixCellBase>();
        /// <summary>
        /// 表格
        /// </summary>
        public ObservableCollection<MatrixCellBase> Cells {
            get { return _cells; }
            set {
                if (_cells != value) {
                    _cells = value;
                    RaisePropertyChanged(nameof(Cells));
                }
            }
        }
        public MatrixPinHeaderCell SelectedCell {
            get {
                return _selectedCell;
            }
            set {
                if (!Equals(_selectedCell, value)) {
                    // Clearing the old cell's flag before setting the new one means a change
                    // through this setter leaves just one header marked as selected.
                    if (_selectedCell != null) {
                        _selectedCell.Selected = false;
                    }
                    _selectedCell = value;
                    if (_selectedCell != null) {
                        _selectedCell.Selected = true;
                    }
                    RaisePropertyChanged(nameof(SelectedCell));
                }
            }
        }
        /// <summary>
        /// Pin header objects survive a rebuild, so their pins and text persist, while number
        /// headers and body cells are created anew. With 2 X and 3 Y headers, column numbers 1 and
        /// 2 sit at (2,0) and (3,0), and row numbers 1 to 3 sit at (0,2) to (0,4). Six body cells
        /// fill column by column, so (2,2) is TR1, (2,4) is TR3 and (3,2) is TR4. The info text
        /// reads "Matrix\n3 X 2", rows first. The control becomes 4 * 49 = 196 wide and 5 * 23 =
        /// 115 high.
        /// </summary>
        private void OnXYChanged() {
            _cells.Clear();
            _cells.Add(InfoCell);
            int counter = 1;
            int location = 2;
            foreach (MatrixPinHeaderCell xCell in XCells) {
                var headerCell = new MatrixNoHeaderCell(counter.ToString()) {
                    Location = new Point(location, 0)
                };
                xCell.Location = new Point(location, 1);
                _cells.Add(headerCell);
                _cells.Add(xCell);
                counter++;
                location++;
            }
            counter = 1;
            location = 2;
            foreach (MatrixPinHeaderCell yCell in YCells) {
                var headerCell = new MatrixNoHeaderCell(counter.ToString()) {
                    Location = new Point(0, location)
                };
                yCell.Location = new Point(1, location);
                _cells.Add(headerCell);
                _cells.Add(yCell);
                counter++;
                location++;
            }
            var width = XCells.Count;
            var height = YCells.Count;

            counter = 1;
            int xValue = width + 2;
            int yValue = height + 2;
            // The outer loop runs over columns, so the TR numbers run down each column before
            // moving right.
            for (int x = 2; x < xValue; x++) {
                for (int y = 2; y < yValue; y++) {
                    Cells.Add(new MatrixBodyCell($"TR{counter}") { Location = new Point(x, y) });
                    counter++;
                }
            }
            InfoCell.Text = string.Format("Matrix\n{0} X {1}", height, width);
            ControlWidth = (width + 2) * CellWidth;
            ControlHeight = (height + 2) * CellHeight;
        }


        /// <summary>
        /// Picks the first header with empty text, searching first the list that holds the current
        /// selection and then the other list. When nothing or a removed cell is selected,
        /// XCellSelected is false, so YCells is searched first. If no empty header exists, the
        /// selection is kept unless it is no longer in either list.
        /// </summary>
        private void SelectEmptyCell() {
            var mainCells = (XCellSelected ? XCells : YCells);
            var subCells = (XCellSelected ? YCells : XCells);
            foreach (var cell in mainCells) {
                if (string.IsNullOrEmpty(cell.Text)) {
                    SelectedCell = cell;
                    return;
                }
            }
            foreach (var cell in subCells) {
                if (string.IsNullOrEmpty(cell.Text)) {
                    SelectedCell = cell;
                    return;
                }
            }
            if (SelectedCell != null && !mainCells.Contains(SelectedCell) && !subCells.Contains(SelectedCell)) {
                SelectedCell = null;
            }
        }

        /// <summary>
        /// Does nothing when no header is selected. If the header already has a pin, RemovedCell is
        /// raised before the overwrite, so the owner can take back the old pin.
        /// </summary>
        public void SetSelectedCellPin(IoPin pin) {
            if (SelectedCell != null) {
                if (SelectedCell.Pin != null) {
                    OnRemovePin(SelectedCell);
                }
                SelectedCell.Pin = pin;
            }
        }

        public bool YCellSelected {
            // True only when the selected header is an entry of YCells.
            get { return YCells.Contains(SelectedCell); }
        }

        public bool XCellSelected {
            get { return XCells.Contains(SelectedCell); }
        }

        private int _controlWidth;

        public int ControlWidth {
            get { return _controlWidth; }
            set {
                if (_controlWidth != value) {
                    _controlWidth = value;
                    RaisePropertyChanged(nameof(ControlWidth));
                }
            }
        }
        private int _controlaHeight;

        public int ControlHeight {
            get { return _controlaHeight; }
            set {
                if (_controlaHeight != value) {
                    _controlaHeight = value;
                    RaisePropertyChanged(nameof(ControlHeight));
                }
            }
        }

        // 用來幫助控制網格大小
        int CellWidth => MatrixCellBase.CellWidth + 1;
        /// <summary>
        /// These grid steps are one pixel larger than a cell, matching the one-pixel gap Margin
        /// adds per step, so the control size covers every cell and gap.
        /// </summary>
        int CellHeight => MatrixCellBase.CellHeigh + 1;

        /// <summary>
        /// Inputs become rows and outputs become columns, appended to whatever the lists already
        /// hold. If nothing is selected, the first row header is selected, or else the first column
        /// header. The layout is rebuilt once at the end.
        /// </summary>
        public void Initialize(IEnumerable<IoPin> inputs, IEnumerable<IoPin> outputs) {
            foreach (var input in inputs) {
                YCells.Add(new MatrixPinHeaderCell(input));
            }
            foreach (var output in outputs) {
                XCells.Add(new MatrixPinHeaderCell(output));
            }
            if (SelectedCell == null) {
                if (YCells.Count > 0) {
                    SelectedCell = YCells[0];
                } else if (XCells.Count > 0) {
                    SelectedCell = XCells[0];
                }
            }
            OnXYChanged();
        }
        private void OnRemovePin(MatrixPinHeaderCell cell) {
            RemovedCell?.Invoke(this, new RemoveCellEventArgs(cell));
        }
        private void OnAddPin(MatrixPinHeaderCell cell) {
            AddCell?.Invoke(this, new AddCellEventArgs(cell));
        }

        /// <summary>
        /// Returns one entry per row header, in row order, with whatever each header's Pin holds.
        /// </summary>
        public List<IoPin> GetInputPins() {
            List<IoPin> pins = new List<IoPin>();
            foreach (var cell in YCells) {
                pins.Add(cell.Pin);
            }
            return pins;
        }
        /// <summary>
        /// Returns one entry per column header, in column order, with whatever each header's Pin
        /// holds.
        /// </summary>
        public List<IoPin> GetOutputPins() {
            List<IoPin> pins = new List<IoPin>();
            foreach (var cell in XCells) {
                pins.Add(cell.Pin);
            }
            return pins;
        }

        private ICommand _removeCellCommand;
        public ICommand RemoveCellCommand {
            get {
                // The command is enabled only while the selection is one of the pin headers.
                return _removeCellCommand ?? (_removeCellCommand = new RelayCommand(OnRemoveCell, () => XCellSelected || YCellSelected));
            }
        }

        /// <summary>
        /// RemovedCell is raised before removal, while the handler can still read the header's pin.
        /// Removing from both lists is harmless because the header sits in only one of them.
        /// </summary>
        private void OnRemoveCell() {
            OnRemovePin(SelectedCell);
            XCells.Remove(SelectedCell);
            YCells.Remove(SelectedCell);
            OnXYChanged();
            SelectedCell = null;
        }

        private ICommand _removeAllCommand;
        public ICommand RemoveAllCommand {
            get {
                return _removeAllCommand ?? (_removeAllCommand = new RelayCommand(OnRemoveAll, () => _xCells.Count > 0 || _yCells.Count > 0));
            }
        }

        /// <summary>
        /// Both lists are copied before clearing, so a RemovedCell event can still be raised for
        /// every header after the layout has been rebuilt.
        /// </summary>
        private void OnRemoveAll() {
            var xCells = XCells.ToArray();
            var yCells = YCells.ToArray();
            XCells.Clear();
            YCells.Clear();
            OnXYChanged();
            foreach (var cell in xCells) {
                OnRemovePin(cell);
            }
            foreach (var cell in yCells) {
                OnRemovePin(cell);
            }
            SelectedCell = null;
        }


        private ICommand _insertCellCommand;
        public ICommand InsertCellCommand {
            get {
                return _insertCellCommand ?? (_insertCellCommand = new RelayCommand(OnInsertCell, () => XCellSelected || YCellSelected));
            }
        }

        /// <summary>
        /// The new empty header goes at the selected header's index, pushing it one place on. For
        /// example, X headers [A, B, C] with B selected become [A, new, B, C]. The selection moves
        /// to an empty header before AddCell is raised, while the new header is still empty.
        /// </summary>
        private void OnInsertCell() {
            MatrixPinHeaderCell cell = new MatrixPinHeaderCell(null);
            if (XCellSelected) {
                int index = XCells.IndexOf(SelectedCell);
                XCells.Insert(index, cell);
            } else {
                int index = YCells.IndexOf(SelectedCell);
                YCells.Insert(index, cell);
            }
            SelectEmptyCell();
            OnAddPin(cell);
            OnXYChanged();
        }

        private ICommand _clearCellCommand;
        public ICommand ClearCellCommand {
            get {
                return _clearCellCommand ?? (_clearCellCommand = new RelayCommand(OnClearCell, () => XCellSelected || YCellSelected));
            }
        }

        /// <summary>
        /// Raises RemovedCell and then empties the text, which SelectEmptyCell treats as a free
        /// header.
        /// </summary>
        private void OnClearCell() {
            OnRemovePin(SelectedCell);
            SelectedCell.Text = string.Empty;
        }

        private ICommand _clearAllCellCommand;
        public ICommand ClearAllCellCommand {
            get {
                return _clearAllCellCommand ?? (_clearAllCellCommand = new RelayCommand(OnClearAllCell, () => XCells.Count > 0 || YCells.Count > 0));
            }
        }

        /// <summary>
        /// Only headers with text raise RemovedCell, so empty headers produce no events.
        /// </summary>
        private void OnClearAllCell() {
            foreach (var cell in XCells) {
                if (!string.IsNullOrEmpty(cell.Text)) {
                    OnRemovePin(cell);
                    cell.Text = string.Empty;
                }
            }
            foreach (var cell in YCells) {
                if (!string.IsNullOrEmpty(cell.Text)) {
                    OnRemovePin(cell);
                    cell.Text = string.Empty;
                }
            }
        }


        private ICommand _increaseXCommand;

        public ICommand IncreaseXCommand {
            get {
                // The command is disabled once there are 31 columns, which caps the column count
                // at 31.
                return _increaseXCommand ?? (_increaseXCommand = new RelayCommand(OnIncreaseX, () => XCells.Count < 31));
            }
        }

        /// <summary>
        /// Appends an empty column, moves the selection to an empty header, lets the owner assign a
        /// pin, and then rebuilds the layout.
        /// </summary>
        private void OnIncreaseX() {
            MatrixPinHeaderCell cell = new MatrixPinHeaderCell(null);
            XCells.Add(cell);
            SelectEmptyCell();
            OnAddPin(cell);
            OnXYChanged();
        }


        private ICommand _decreaseXCommand;
        public ICommand DecreaseXCommand {
            get {
                return _decreaseXCommand ?? (_decreaseXCommand = new RelayCommand(OnDecreaseX, () => XCells.Count > 0));
            }
        }

        /// <summary>
        /// The last column is dropped and the layout is rebuilt before RemovedCell is raised. The
        /// selection is cleared only if it pointed at the dropped header.
        /// </summary>
        private void OnDecreaseX() {
            var cell = XCells.Last();
            XCells.Remove(cell);
            OnXYChanged();
            OnRemovePin(cell);
            if (SelectedCell != null && !XCellSelected && !YCellSelected) {
                SelectedCell = null;
            }
        }


        private ICommand _increaseYCommand;
        public ICommand IncreaseYCommand {
            get {
                // The command is disabled once there are 31 rows, which caps the row count at 31.
                return _increaseYCommand ?? (_increaseYCommand = new RelayCommand(OnIncreaseY, () => YCells.Count < 31));
            }
        }

        private void OnIncreaseY() {
            MatrixPinHeaderCell cell = new MatrixPinHeaderCell(null);
            YCells.Add(cell);
            SelectEmptyCell();
            OnAddPin(cell);
            OnXYChanged();
        }

        private ICommand _decreaseYCommand;

        public ICommand DecreaseYCommand {
            get {
                return _decreaseYCommand ?? (_decreaseYCommand = new RelayCommand(OnDecreaseY, () => YCells.Count > 0));
            }
        }

        /// <summary>
        /// Mirrors OnDecreaseX for the last row.
        /// </summary>
        private void OnDecreaseY() {
            var cell = YCells.Last();
            YCells.Remove(cell);
            OnXYChanged();
            OnRemovePin(cell);
            if (SelectedCell != null && !XCellSelected && !YCellSelected) {
                SelectedCell = null;
            }
        }

        private ICommand _selectCellCommand;
        public ICommand SelectCellCommand {
            get {
                // Only pin headers can be selected. Number, body and info cells are refused by
                // CanExecute, and the handler ignores them too.
                return _selectCellCommand ?? (_selectCellCommand = new RelayCommand<MatrixCellBase>(OnSelectCell, e => e is MatrixPinHeaderCell));
            }
        }

        private void OnSelectCell(MatrixCellBase e) {
            if (e is MatrixPinHeaderCell cell) {
                SelectedCell = cell;
            }
        }
    }
}
