/*
 * Keeps a spreadsheet-like grid of PWM signal cells, with one row per label and one column per
 * pin. Items is one flat, row-major list, so index arithmetic throughout assumes row r, column c
 * sits at r * PinCount + c and that Items holds Labels.Count * PinCount cells. Commands add and
 * remove rows and columns, edit, clear, cut, copy and paste cell values. Each edit builds an
 * undo/redo command object and hands it to Push, which feeds a two-stack undo/redo history.
 * Changing PinCount or Count also resizes the control through ControlWidth and ControlHeight.
 */
using Quaneno.Gui.Wpf.Core.Mvvm;
using Quaneno.Gui.Wpf.Dialog.PWMIO.ViewModel.IxbeZo.Cell;
using Quaneno.Gui.Wpf.Dialog.PWMIO.ViewModel.IxbeZo.Signal;
using Quaneno.Gui.Wpf.Dialog.PWMIO.ViewModel.IxbeZo.Signal.Multi.UndoRedo;
using Quaneno.Gui.Wpf.Dialog.PWMIO.ViewModel.IxbeZo.TreeItem;
using Quaneno.Gui.Wpf.Dialog.PWMIO.ViewModel.IxbeZo.UndoRedo;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;

namespace Quaneno.Gui.Wpf.Dialog.PWMIO.ViewModel.IxbeZo.Signal.Multi
{
    public class GridViewModel : ViewModelBase
    {
        /// <summary>
        /// Number of columns, which is also the row stride in Items.
        /// </summary>
        private int _PinCount;
        /// <summary>
        /// Number of rows, kept equal to Labels.Count by ReSize after removals.
        /// </summary>
        private int _Count;

        private double _ControlWidth;
        private double _ControlHeight;

        private ICommand _AddCommand;
        private ICommand _RemoveSelectedCommand;
        private ICommand _RemoveCommand;
        private ICommand _RemoveAllCommand;
        private ICommand _UndoCommand;
        private ICommand _RedoCommand;
        private ICommand _ClearCommand;
        private ICommand _SelectAllCommand;
        private ICommand _CutCommand;
        private ICommand _CopyCommand;
        private ICommand _PasteCommand;

        private ICommand _ScrollChangedCommand;

        private ICommand _AddColumnCommand;
        private ICommand _RemoveColumnCommand;

        /// <summary>
        /// Row captures, one per row; Location.Y is the row index.
        /// </summary>
        public ObservableCollection<LabelCell> Labels { get; } = new ObservableCollection<LabelCell>();

        /// <summary>
        /// Column headers and pin selectors, one of each per column.
        /// </summary>
        public ObservableCollection<HeaderCell> Header { get; } = new ObservableCollection<HeaderCell>();

        public ObservableCollection<PinCell> Pins { get; } = new ObservableCollection<PinCell>();

        /// <summary>
        /// All signal cells in row-major order, PinCount per row.
        /// </summary>
        public ObservableCollection<PWMSignalCell> Items { get; } = new ObservableCollection<PWMSignalCell>();


        /// <summary>
        /// Undo history; Undo moves the newest entry to RedoStack and Redo moves it back.
        /// </summary>
        private Stack<IUndoRedoCommand> UndoStack { get; } = new Stack<IUndoRedoCommand>();

        private Stack<IUndoRedoCommand> RedoStack { get; } = new Stack<IUndoRedoCommand>();

        /// <summary>
        /// Cells the delete, clear, cut, copy, paste and ModifyValue commands act on. It is emptied
        /// when a label gets focus and rebuilt by SelectAll.
        /// </summary>
        internal IList<PWMSignalCell> SelectedCells { get; } = new List<PWMSignalCell>();


        /// <summary>
        /// Prefix for row labels generated by GetLabel, such as "MPIO0".
        /// </summary>
        public string PresetName { get; set; } = "MPIO";


        /// <summary>
        /// Builds count columns from the first count entries of pins, so pins must hold at least
        /// count entries. Setting PinCount here also sets ControlWidth. No rows exist until Add is
        /// called.
        /// </summary>
        public GridViewModel(IList<PWMPin> pins, int count, Func<string, string, bool> containsMark)
        {
            PWMPins = pins;
            PinCount = count;
            for (int i = 0; i < count; i++)
            {
                Header.Add(new HeaderCell
                {
                    Text = $"S{i}",
                    Location = new Point(i, 0)
                });
                Pins.Add(new PinCell(this, pins[i])
                {
                    Pins = pins,
                    Location = new Point(i, 0),
                });
            }
            ContainsMark = containsMark;
        }

        private Func<string, string, bool> ContainsMark { get; }
        private IList<PWMPin> PWMPins { get; }

        /// <summary>
        /// Setting the column count also resizes the width; for example, 4 pins give a width of 4 *
        /// CellWidth.
        /// </summary>
        public int PinCount
        {
            get => _PinCount;
            set
            {
                if (_PinCount != value)
                {
                    _PinCount = value;
                    ControlWidth = _PinCount * CellWidth;
                    RaisePropertyChanged(nameof(PinCount));
                }
            }
        }

        /// <summary>
        /// Setting the row count also resizes the height to Count * CellHeight.
        /// </summary>
        public int Count
        {
            get => _Count;
            set
            {
                if (_Count != value)
                {
                    _Count = value;
                    ControlHeight = _Count * CellHeight;
                    RaisePropertyChanged(nameof(Count));
                }
            }
        }

        /// <summary>
        /// One unit wider than CellBase.CellWidth; each column takes this width in ControlWidth.
        /// </summary>
        public static int CellWidth { get => CellBase.CellWidth + 1; }

        public static int CellHeight { get => CellBase.CellHeigh + 1; }

        /// <summary>
        /// Any new edit discards the redo history, so Redo only replays commands undone since the
        /// last edit.
        /// </summary>
        internal void Push(IUndoRedoCommand com)
        {
            UndoStack.Push(com);
            RedoStack.Clear();
        }

        /// <summary>
        /// Applies a tree selection to every selected cell as one undoable step. A mark node writes
        /// its parent's name and its own name into each cell. A file node empties each cell that
        /// has a file label. Other node types do nothing, and a step that changes no cell is not
        /// pushed.
        /// </summary>
        internal void ModifyValue(ITreeItemMode obj)
        {
            if (SelectedCells?.Count > 0)
            {
                if (obj is MarkNodeViewModel markModel)
                {
                    var com = new UndoRedoCommand_ValueChange(this);
                    foreach (var cell in SelectedCells)
                    {
                        // Cells already holding this file and signal are skipped, so they do not
                        // appear in the undo data.
                        if (cell.FileLabel != obj.Parent.Name || cell.Signal != markModel.Name)
                        {
                            com.Data.Add(new SignalData
                            {
                                FileLabel = cell.FileLabel,
                                Signal = cell.Signal,

                                NewFileLabel = obj.Parent.Name,
                                NewSignal = markModel.Name,

                                Index = cell.Index
                            });
                            cell.FileLabel = obj.Parent.Name;
                            cell.Signal = markModel.Name;
                        }
                    }
                    if (com.Data.Count > 0)
                    {
                        Push(com);
                    }
                }
                else if (obj is FileNodeViewModel fileModel)
                {
                    var com = new UndoRedoCommand_ValueChange(this);
                    foreach (var cell in SelectedCells)
                    {
                        // Blank cells are skipped; the rest are set to null, unlike Clear, which
                        // uses empty strings.
                        if (!string.IsNullOrWhiteSpace(cell.FileLabel))
                        {
                            com.Data.Add(new SignalData
                            {
                                FileLabel = cell.FileLabel,
                                Signal = cell.Signal,

                                NewFileLabel = null,
                                NewSignal = null,

                                Index = cell.Index
                            });
                            cell.FileLabel = null;
                            cell.Signal = null;
                        }
                    }
                    if (com.Data.Count > 0)
                    {
                        Push(com);
                    }
                }
            }
        }

        /// <summary>
        /// Asks each pin cell to refresh its foreground color, for example after the column set
        /// changes.
        /// </summary>
        internal void ModifyPinColor()
        {
            foreach (var cell in Pins)
            {
                cell.ModifyForegroundColor();
            }
        }

        /// <summary>
        /// Anchor cell of the selection; SelectAll sets it to the first cell and label editing
        /// resets it to null.
        /// </summary>
        internal PWMSignalCell CurrentCell { get; set; }

        public double ControlWidth
        {
            get => _ControlWidth;
            set
            {
                if (_ControlWidth != value)
                {
                    _ControlWidth = value;
                    RaisePropertyChanged(nameof(ControlWidth));
                }
            }
        }

        public double ControlHeight
        {
            get => _ControlHeight;
            set
            {
                if (_ControlHeight != value)
                {
                    _ControlHeight = value;
                    RaisePropertyChanged(nameof(ControlHeight));
                }
            }
        }

        /// <summary>
        /// Only marks cells as selected; unlike SelectAll, it leaves SelectedCells and CurrentCell
        /// unchanged.
        /// </summary>
        internal void SelectedAll()
        {
            foreach (var cell in Items)
            {
                cell.IsSelected = true;
            }
        }
        /// <summary>
        /// Internal clipboard snapshot taken by Copy; it stays until the next Copy.
        /// </summary>
        private IList<CopyCell> CopyCells { get; set; }

        /// <summary>
        /// Each command is created on first access and reused afterwards.
        /// </summary>
        public ICommand AddCommand => _AddCommand ?? (_AddCommand = new RelayCommand(
                 Add,
                 CanAdd));

        private bool CanAdd()
        {
            // Caps the grid at 3000 rows.
            return Labels.Count < 3000;
        }

        /// <summary>
        /// Appends one row: a generated label plus PinCount empty cells at row Count. Count is
        /// raised only after the cells are placed, so they get the old count as their row index.
        /// The new label and cells are recorded so the step can be undone.
        /// </summary>
        private void Add()
        {
            var com = new UndoRedoCommand_Add(this)
            {
                Label = new LabelCell() { Text = GetLabel(), Location = new Point(0, Labels.Count) },
            };
            // Hooks the label so later edits trigger duplicate checks and undo entries, and focus
            // switches editing mode.
            com.Label.FocusChanged += Label_FocusChanged;
            com.Label.TextChanged += Label_TextChanged;
            Labels.Add(com.Label);

            for (int i = 0; i < PinCount; i++)
            {
                var item = new PWMSignalCell(this, ContainsMark) { Location = new Point(i, Count) };
                com.Items.Add(item);
                Items.Add(item);
            }
            Count++;
            Push(com);
        }

        /// <summary>
        /// Finds the lowest free number. If "MPIO0" and "mpio1" exist, it returns "MPIO2", because
        /// ContainsLabel compares trimmed text and ignores case.
        /// </summary>
        private string GetLabel()
        {
            int no = 0;
            var label = $"{PresetName}{no}";
            while (ContainsLabel(label))
            {
                no++;
                label = $"{PresetName}{no}";
            }
            return label;
        }

        private bool ContainsLabel(string label)
        {
            foreach (var c in Labels)
            {
                if (string.Compare(c.Text.Trim(), label.Trim(), true) == 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Adds a row from loaded data without recording undo. Signals beyond PinCount are ignored,
        /// and columns with no signal get empty cells.
        /// </summary>
        internal void Add(string label, IList<PWMSignal> signals)
        {
            var cell = new LabelCell()
            {
                Text = label,
                Location = new Point(0, Labels.Count)
            };
            cell.FocusChanged += Label_FocusChanged;
            cell.TextChanged += Label_TextChanged;
            Labels.Add(cell);
            for (int i = 0; i < PinCount; i++)
            {
                if (i < signals.Count)
                {
                    var js = signals[i];
                    var item = new PWMSignalCell(this, ContainsMark)
                    {
                        Location = new Point(i, Count),
                        FileLabel = js.File,
                        Signal = js.Signal
                    };
                    Items.Add(item);
                }
                else
                {
                    Items.Add(new PWMSignalCell(this, ContainsMark) { Location = new Point(i, Count) });
                }
            }
            Count++;
        }

        /// <summary>
        /// Revalidates every label on each change. Only edits made while the label has focus are
        /// recorded, so changes made while it lacks focus add no undo entry.
        /// </summary>
        private void Label_TextChanged(LabelCell.TextChangeEventArgs obj)
        {
            CheckDupicatedLabel();
            if (obj.Cell.Focus)
            {
                var com = new UndoRedoCommand_LabelChange(this) { Cell = obj.Cell, OldText = obj.OldValue, NewText = obj.NewValue };
                Push(com);
            }
        }

        /// <summary>
        /// Editing a label and selecting cells exclude each other: focusing a label drops the whole
        /// cell selection and the anchor.
        /// </summary>
        private void Label_FocusChanged(LabelCell obj)
        {
            IsEditing = obj.Focus;
            if (IsEditing)
            {
                foreach (var item in Items)
                {
                    item.IsSelected = false;
                }
                CurrentCell = null;
                SelectedCells.Clear();
            }
        }

        private bool IsEditing { get; set; }

        /// <summary>
        /// Ends an in-progress label edit before undo, redo or select-all run.
        /// </summary>
        private void LostFocus()
        {
            if (IsEditing)
            {
                Labels.FirstOrDefault(o => o.Focus).LostFocus();
            }
        }

        /// <summary>
        /// Marks a label invalid when any other label has the same text, ignoring case. Unlike
        /// ContainsLabel, it does not trim. It checks every pair, so the cost grows with the square
        /// of the row count.
        /// </summary>
        public void CheckDupicatedLabel()
        {
            for (int i = 0; i < Labels.Count; i++)
            {
                var cell = Labels[i];
                cell.Valid = Labels.FirstOrDefault(o => o != cell && cell.Text.Equals(o.Text, StringComparison.OrdinalIgnoreCase)) == null;
            }
        }

        public ICommand RemoveSelectedCommand => _RemoveSelectedCommand ?? (_RemoveSelectedCommand = new RelayCommand(
                 RemoveSelected,
                 CanRemoveSelected));

        /// <summary>
        /// Deletion is offered while cells are selected or a label is being edited, since the
        /// focused label's row is removed too.
        /// </summary>
        private bool CanRemoveSelected()
        {
            return SelectedCells.Count > 0 || IsEditing;
        }

        /// <summary>
        /// Removes whole rows. The row of the label being edited goes first. Then each selected
        /// cell's row goes, in top-to-bottom order. All of it is recorded as one undoable step, and
        /// row indices are renumbered afterwards.
        /// </summary>
        private void RemoveSelected()
        {
            var com = new UndoRedoCommand_Rmove(this);
            //编辑状态下先删除编辑框
            if (IsEditing)
            {
                var label = Labels.FirstOrDefault(o => o.Focus);
                Labels.Remove(label);
                com.RemoveLabels.Add(label);

                // The label's Y is its row, which still matches Items because rows are renumbered
                // after every removal.
                int index = (int)label.Location.Y;

                for (int i = 0; i < PinCount; i++)
                {
                    // Removing at the same index PinCount times takes the whole row, because the
                    // later cells shift down after each removal.
                    com.RemoveItems.Add(Items[index * PinCount]);
                    Items.RemoveAt(index * PinCount);
                }
            }

            if (SelectedCells.Count > 0)
            {
                foreach (var item in SelectedCells.OrderBy(f => f.Location.Y))
                {
                    // A cell whose row was already removed, for example a second selected cell in
                    // the same row, is no longer in Items and is skipped.
                    if (Items.Contains(item))
                    {
                        // The row is worked out from the current position, since earlier removals
                        // in this loop shift later rows up.
                        int index = Items.IndexOf(item) / PinCount;
                        for (int i = 0; i < PinCount; i++)
                        {
                            com.RemoveItems.Add(Items[index * PinCount]);
                            Items.RemoveAt(index * PinCount);
                        }
                        com.RemoveLabels.Add(Labels[index]);
                        Labels.RemoveAt(index);
                    }
                }
            }
            SelectedCells.Clear();
            ReSize();
            CheckDupicatedLabel();

            Push(com);
        }

        /// <summary>
        /// Syncs Count, and through it the height, with the label count, and renumbers rows. The
        /// cell at Items index 9 with 4 pins gets row 9 / 4 = 2 and keeps its X.
        /// </summary>
        internal void ReSize()
        {
            Count = Labels.Count;
            for (int i = 0; i < Labels.Count; i++)
            {
                if (Labels[i].Location.Y != i)
                {
                    Labels[i].Location = new Point(0, i);
                }
            }
            for (int i = 0; i < Items.Count; i++)
            {
                int row = i / PinCount;
                if (Items[i].Location.Y != row)
                {
                    Items[i].Location = new Point(Items[i].Location.X, row);
                }
            }
        }

        public ICommand RemoveCommand => _RemoveCommand ?? (_RemoveCommand = new RelayCommand(
                 Remove,
                 CanRemove));

        private bool CanRemove()
        {
            return Labels.Count > 0;
        }

        /// <summary>
        /// Removes the last row and records it for undo. Its cells are also dropped from the
        /// selection so later commands do not act on cells no longer in the grid.
        /// </summary>
        private void Remove()
        {
            var com = new UndoRedoCommand_Rmove(this);
            var index = Labels.Count - 1;
            com.RemoveLabels.Add(Labels[index]);
            Labels.RemoveAt(index);
            for (int i = 0; i < PinCount; i++)
            {
                var item = Items[index * PinCount];
                com.RemoveItems.Add(item);
                Items.Remove(item);
                if (SelectedCells.Contains(item))
                {
                    SelectedCells.Remove(item);
                }
            }
            ReSize();
            Push(com);
            CheckDupicatedLabel();
        }

        public ICommand RemoveAllCommand => _RemoveAllCommand ?? (_RemoveAllCommand = new RelayCommand(
                 RemoveAll,
                 CanRemoveAll));

        private bool CanRemoveAll()
        {
            return Items.Count > 0;
        }

        /// <summary>
        /// Empties all rows in one undoable step. Headers and pins stay, so columns remain after
        /// all rows are removed.
        /// </summary>
        private void RemoveAll()
        {
            var com = new UndoRedoCommand_Rmove(this);
            com.RemoveItems.AddRange(Items);
            com.RemoveLabels.AddRange(Labels);
            SelectedCells.Clear();
            Labels.Clear();
            Items.Clear();
            Count = 0;
            Push(com);
        }

        public ICommand UndoCommand => _UndoCommand ?? (_UndoCommand = new RelayCommand(
                 Undo,
                 () => UndoStack.Count > 0));

        /// <summary>
        /// Pops the newest step, reverses it and makes it available to Redo.
        /// </summary>
        private void Undo()
        {
            LostFocus();
            if (UndoStack.Count > 0)
            {
                var command = UndoStack.Pop();
                command.Undo();
                RedoStack.Push(command);
            }
        }

        public ICommand RedoCommand => _RedoCommand ?? (_RedoCommand = new RelayCommand(
                 Redo,
                 () => RedoStack.Count > 0));

        /// <summary>
        /// Reapplies the most recently undone step and returns it to the undo history.
        /// </summary>
        private void Redo()
        {
            LostFocus();
            if (RedoStack.Count > 0)
            {
                var command = RedoStack.Pop();
                command.Redo();
                UndoStack.Push(command);
            }
        }

        public ICommand ClearCommand => _ClearCommand ?? (_ClearCommand = new RelayCommand(
                 Clear,
                 () => SelectedCells?.Count > 0));

        /// <summary>
        /// Sets every selected cell to empty strings and records each one, including cells that
        /// were already empty.
        /// </summary>
        private void Clear()
        {
            var com = new UndoRedoCommand_ValueChange(this);
            foreach (var cell in SelectedCells)
            {
                com.Data.Add(new SignalData
                {
                    FileLabel = cell.FileLabel,
                    Signal = cell.Signal,
                    NewFileLabel = string.Empty,
                    NewSignal = string.Empty,

                    Index = cell.Index
                });

                cell.FileLabel = string.Empty;
                cell.Signal = string.Empty;
            }
            Push(com);
        }

        public ICommand SelectAllCommand => _SelectAllCommand ?? (_SelectAllCommand = new RelayCommand(
                 SelectAll,
                 () => Items.Count > 0));

        /// <summary>
        /// CanExecute requires at least one cell, so Items[0] exists when the anchor is set.
        /// </summary>
        private void SelectAll()
        {
            LostFocus();
            SelectedCells.Clear();
            foreach (var item in Items)
            {
                item.IsSelected = true;
                SelectedCells.Add(item);
            }
            CurrentCell = Items[0];
        }

        public ICommand CutCommand => _CutCommand ?? (_CutCommand = new RelayCommand(
                 Cut,
                 () => SelectedCells?.Count > 0));

        /// <summary>
        /// Copy must run first so the snapshot holds the values before Clear empties them.
        /// </summary>
        private void Cut()
        {
            Copy();
            Clear();
        }

        public ICommand CopyCommand => _CopyCommand ?? (_CopyCommand = new RelayCommand(
                 Copy,
                 () => SelectedCells?.Count > 0));

        /// <summary>
        /// Snapshots each selected cell's position and values, so later edits do not change what
        /// Paste writes.
        /// </summary>
        private void Copy()
        {
            CopyCells = new List<CopyCell>();
            foreach (var cell in SelectedCells)
            {
                CopyCells.Add(new CopyCell
                {
                    Row = cell.Location.Y,
                    Column = cell.Location.X,
                    FileLabel = cell.FileLabel,
                    Signal = cell.Signal
                });
            }
        }

        public ICommand PasteCommand => _PasteCommand ?? (_PasteCommand = new RelayCommand(
                 Paste,
                 CanPaste));

        /// <summary>
        /// Needs a grid with cells, a non-empty clipboard and a selection to take the anchor from.
        /// </summary>
        private bool CanPaste()
        {
            if (Items.Count > 0)
            {
                if (CopyCells?.Count > 0)
                {
                    return SelectedCells?.Count > 0;
                }
            }
            return false;
        }

        /// <summary>
        /// Pastes the copied block with its top-left copied cell at the top-left selected cell. The
        /// rest of the selection is ignored. The whole paste is one undoable step.
        /// </summary>
        private void Paste()
        {
            var com = new UndoRedoCommand_ValueChange(this);
            // Sorting by row, then column, picks the topmost cell and, within it, the leftmost.
            var selectedStartItem = SelectedCells.OrderBy(f => f.Location.Y).ThenBy(x => x.Location.X).First();
            var cells = CopyCells.OrderBy(f => f.Row).ThenBy(x => x.Column).ToList();

            com.Data.Add(new SignalData
            {
                FileLabel = selectedStartItem.FileLabel,
                Signal = selectedStartItem.Signal,
                NewFileLabel = cells[0].FileLabel,
                NewSignal = cells[0].Signal,

                Index = selectedStartItem.Index
            });

            selectedStartItem.FileLabel = cells[0].FileLabel;
            selectedStartItem.Signal = cells[0].Signal;

            for (int i = 1; i < cells.Count; i++)
            {
                // Offsets are taken from the first copied cell in row order, so they can be
                // negative. With copied cells at (row 0, column 2) and (row 1, column 0), the
                // second has column offset -2.
                var offsetRow = cells[i].Row - cells[0].Row;
                var offsetColumn = cells[i].Column - cells[0].Column;

                // Items is a flat, row-major list, so a cell sits at row * PinCount + column. For
                // example, with 4 pins, an anchor at (1, 2) and a copied offset of (row +1, column
                // +1), the index is (2 + 1) * 4 + 1 + 1 = 14. Targets whose column lies outside
                // the grid, or that fall before or after the whole list, are skipped.
                var column = selectedStartItem.Location.X + offsetColumn;
                var index = (int)((selectedStartItem.Location.Y + offsetRow) * PinCount + column);
                if (column >= 0 && column < PinCount && index >= 0 && index < Items.Count)
                {
                    var item = Items[index];
                    com.Data.Add(new SignalData
                    {
                        FileLabel = item.FileLabel,
                        Signal = item.Signal,
                        NewFileLabel = cells[i].FileLabel,
                        NewSignal = cells[i].Signal,

                        Index = item.Index
                    });
                    item.FileLabel = cells[i].FileLabel;
                    item.Signal = cells[i].Signal;
                }
            }
            Push(com);
        }

        public ICommand ScrollChangedCommand => _ScrollChangedCommand ?? (_ScrollChangedCommand = new RelayCommand<ScrollChangedEventArgs>(
                 ScrollChanged));

        /// <summary>
        /// Headers and pins follow the horizontal scroll and labels follow the vertical scroll, so
        /// they stay aligned with the cell area.
        /// </summary>
        private void ScrollChanged(ScrollChangedEventArgs e)
        {
            foreach (var item in Header)
            {
                item.Offset = e.HorizontalOffset;
            }
            foreach (var item in Pins)
            {
                item.Offset = e.HorizontalOffset;
            }
            foreach (var item in Labels)
            {
                item.Offset = e.VerticalOffset;
            }
        }

        public ICommand AddColumnCommand => _AddColumnCommand ?? (_AddColumnCommand = new RelayCommand(
                 AddColumn,
                 CanAddColumn));

        private bool CanAddColumn()
        {
            // A column can be added only while fewer columns exist than there are PWM pins.
            return PinCount < PWMPins.Count;
        }

        /// <summary>
        /// Adds a column using the first PWM pin not shown by any pin cell, and inserts one empty
        /// cell at the end of each row. The header and pin are added first, so Pins.Count is
        /// already PinCount + 1. With 3 columns and 2 rows, rows get inserts at 3 and then 7, where
        /// the second row ends once the first has grown.
        /// </summary>
        private void AddColumn()
        {
            int pinIndex = 0;
            while (Pins.FirstOrDefault(e => e.Pin.Equals(PWMPins[pinIndex])) != null)
            {
                pinIndex++;
            }
            var com = new UndoRedoCommand_AddColumn(this)
            {
                Header = new HeaderCell
                {
                    Text = $"S{PinCount}",
                    Location = new Point(PinCount, 0)
                },
                Pin = new PinCell(this, PWMPins[pinIndex])
                {
                    Pins = PWMPins,
                    Location = new Point(PinCount, 0)
                }
            };
            Header.Add(com.Header);
            Pins.Add(com.Pin);

            for (int i = 0; i < Count; i++)
            {
                int index = i * Pins.Count + PinCount;
                var item = new PWMSignalCell(this, ContainsMark)
                {
                    Location = new Point(PinCount, i)
                };
                Items.Insert(index, item);
                com.AddItem(index, item);
            }
            // Raised only after the inserts, because the index and Location above use the old
            // count as the new column's position.
            PinCount++;

            Push(com);
        }

        public ICommand RemoveColumnCommand => _RemoveColumnCommand ?? (_RemoveColumnCommand = new RelayCommand(
                 RemoveColumn,
                 CanRemoveColumn));

        private bool CanRemoveColumn()
        {
            // Keeps at least two columns after removal.
            return PinCount > 2;
        }

        /// <summary>
        /// Removes the last column's header, pin and the last cell of each row. Rows are walked
        /// bottom-up so removing a cell does not shift the indices still to come. With 3 columns
        /// and 2 rows, it removes index 5 and then index 2.
        /// </summary>
        private void RemoveColumn()
        {
            var com = new UndoRedoCommand_RemoveColumn(this)
            {
                Header = Header[Header.Count - 1],
                Pin = Pins[Pins.Count - 1]
            };
            Header.Remove(com.Header);
            Pins.Remove(com.Pin);

            for (int i = Count - 1; i >= 0; i--)
            {
                int index = i * PinCount + PinCount - 1;
                com.AddItem(index, Items[index]);
                Items.RemoveAt(index);
            }
            // Lowered only after the removals, because the index formula uses the old count.
            PinCount--;
            ModifyPinColor();
            Push(com);
        }
    }
}
