/*
 * Holds the rows of a single-column grid: each row pairs a LabelCell with a PWMSignalCell, kept in
 * Labels and Items at the same index. Rows and values change through the commands (add, remove,
 * clear, cut, copy, paste, select all) and through ModifyValue, which receives a tree node. Each
 * user-visible change is recorded as an IUndoRedoCommand on UndoStack through Push, and Undo and
 * Redo move commands between the two stacks. Count tracks the row count and drives ControlHeight.
 * SelectedCells, CurrentCell and IsEditing hold the selection and label-edit state that Remove,
 * Paste and the other commands read.
 */
using Quaneno.Gui.Wpf.Core.Mvvm;
using Quaneno.Gui.Wpf.Dialog.PWMIO.ViewModel.IxbeZo.Cell;
using Quaneno.Gui.Wpf.Dialog.PWMIO.ViewModel.IxbeZo.Signal.Multi;
using Quaneno.Gui.Wpf.Dialog.PWMIO.ViewModel.IxbeZo.Signal.Single.UndoRedo;
using Quaneno.Gui.Wpf.Dialog.PWMIO.ViewModel.IxbeZo.TreeItem;
using Quaneno.Gui.Wpf.Dialog.PWMIO.ViewModel.IxbeZo.UndoRedo;
using SignalData = Quaneno.Gui.Wpf.Dialog.PWMIO.ViewModel.IxbeZo.Signal.Multi.UndoRedo.SignalData;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
namespace Quaneno.Gui.Wpf.Dialog.PWMIO.ViewModel.IxbeZo.Signal.Single
{
    public class GridViewModel_Single : ViewModelBase
    {
        private int _Count = 0;
        private double _ControlHeight = 0;
        /// <summary>
        /// The containsMark delegate is not called here; it is handed to every PWMSignalCell this
        /// grid creates.
        /// </summary>
        public GridViewModel_Single(Func<string, string, bool> containsMark)
        {
            this.ContainsMark = containsMark;
        }
        private Func<string, string, bool> ContainsMark { get; }
        /// <summary>
        /// Setting Count recomputes ControlHeight as Count times CellHeight, so with a CellHeight
        /// of 21, four rows give 84. An unchanged value raises nothing.
        /// </summary>
        public int Count
        {
            get { return _Count; }
            set
            {
                if (_Count != value)
                {
                    _Count = value;
                    this.ControlHeight = _Count * this.CellHeight;
                }
            }
        }
        public ObservableCollection<LabelCell> Labels { get; } = new ObservableCollection<LabelCell>();
        public string PresetName { get; set; } = "SPIO";
        public ObservableCollection<PWMSignalCell> Items { get; } = new ObservableCollection<PWMSignalCell>();
        /// <summary>
        /// Undo and redo history. Push adds a new command to UndoStack and empties RedoStack. Undo
        /// and Redo move a command from one stack to the other.
        /// </summary>
        private Stack<IUndoRedoCommand> UndoStack { get; } = new Stack<IUndoRedoCommand>();
        private Stack<IUndoRedoCommand> RedoStack { get; } = new Stack<IUndoRedoCommand>();
        /// <summary>
        /// Cells currently selected in the grid. Remove, Clear, Copy, Paste and ModifyValue act on
        /// them. Label focus and Remove clear the list.
        /// </summary>
        internal IList<PWMSignalCell> SelectedCells { get; } = new List<PWMSignalCell>();
        public int HeaderWidth => CellBase.CellWidth;
        /// <summary>
        /// The one extra pixel on the cell size is included in the layout sizes exposed to the
        /// view.
        /// </summary>
        public int CellWidth => CellBase.CellWidth + 1;
        public int CellHeight => CellBase.CellHeigh + 1;
        public double ControlWidth => CellWidth;
        public double ControlHeight
        {
            get { return _ControlHeight; }
            set
            {
                if (_ControlHeight != value)
                {
                    _ControlHeight = value;
                    this.RaisePropertyChanged(nameof(this.ControlHeight));
                }
            }
        }
        /// <summary>
        /// Any newly recorded action empties the redo history, because those redo steps were based
        /// on the state before this action.
        /// </summary>
        internal void Push(IUndoRedoCommand com)
        {
            this.UndoStack.Push(com);
            this.RedoStack.Clear();
        }
        /// <summary>
        /// A mark node assigns its parent file name and its own name to each selected cell. A file
        /// node clears the file and signal of each assigned cell to null. Only cells that actually
        /// change are recorded, and nothing is pushed if no cell changed.
        /// </summary>
        internal void ModifyValue(ITreeItemMode obj)
        {
            if (this.SelectedCells?.Count > 0)
            {
                if (obj is MarkNodeViewModel m)
                {
                    var com = new UndoRedoCommand_ValueChange(this);
                    foreach (var cell in this.SelectedCells)
                    {
                        // Cells that already hold this file and signal pair are skipped, so
                        // selecting the same mark again adds no empty undo step.
                        if (cell.FileLabel != obj.Parent.Name || cell.Signal != m.Name)
                        {
                            com.Data.Add(new SignalData
                            {
                                FileLabel = cell.FileLabel,
                                Signal = cell.Signal,
                                NewFileLabel = obj.Parent.Name,
                                NewSignal = m.Name,
                                Index = cell.Index
                            });
                            cell.FileLabel = obj.Parent.Name;
                            cell.Signal = m.Name;
                        }
                    }
                    if (com.Data.Count > 0)
                    {
                        this.Push(com);
                    }
                }
                else if (obj is FileNodeViewModel)
                {
                    var com = new UndoRedoCommand_ValueChange(this);
                    foreach (var cell in this.SelectedCells)
                    {
                        // Only cells that have a file label are recorded and cleared. Blank or
                        // whitespace labels count as already empty.
                        if (string.IsNullOrWhiteSpace(cell.FileLabel) == false)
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
                        this.Push(com);
                    }
                }
            }
        }
        internal PWMSignalCell CurrentCell { get; set; }
        private ICommand _AddCommand;
        public ICommand AddCommand => _AddCommand ?? (_AddCommand = new RelayCommand(Add, CanAdd));
        private bool CanAdd()
        {
            // The Add command is disabled once the grid reaches 3000 labels.
            return this.Labels.Count < 3000;
        }
        /// <summary>
        /// Adds one row at the end with a generated unique label and records it as an undo step.
        /// LostFocus runs first so that a label being edited finishes its edit before the new row
        /// appears.
        /// </summary>
        private void Add()
        {
            this.LostFocus();
            var com = new UndoRedoCommand_Add(this)
            {
                Label = new LabelCell
                {
                    Text = this.GetLabel(),
                    Location = new Point(0, this.Labels.Count)
                },
                Cell = new PWMSignalCell(this, this.ContainsMark)
                {
                    Location = new Point(0, this.Count)
                }
            };
            // Both handlers are wired before the label is shown, so duplicate checking and
            // label-edit undo apply to the new row too.
            com.Label.FocusChanged += this.Label_FocusChanged;
            com.Label.TextChanged += this.Label_TextChanged;
            this.Labels.Add(com.Label);
            this.Items.Add(com.Cell);
            this.Count = this.Count + 1;
            this.Push(com);
        }
        /// <summary>
        /// Returns PresetName followed by the smallest free number. For example, if "SPIO0" and
        /// "spio1" exist, the result is "SPIO2", because ContainsLabel compares trimmed text and
        /// ignores case.
        /// </summary>
        private string GetLabel()
        {
            int index = 0;
            var label = $"{this.PresetName}{index}";
            while (this.ContainsLabel(label))
            {
                index++;
                label = $"{this.PresetName}{index}";
            }
            return label;
        }
        private bool ContainsLabel(string label)
        {
            foreach (var item in this.Labels)
            {
                if (string.Compare(item.Text.Trim(), label.Trim(), true) == 0)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Adds a row from loaded data with a given label, file and signal. No undo step is pushed,
        /// so loading rows cannot be undone.
        /// </summary>
        internal void Add(string label, PWMSignal signal)
        {
            var cell_label = new LabelCell
            {
                Text = label,
                Location = new Point(0, this.Labels.Count)
            };
            cell_label.FocusChanged += this.Label_FocusChanged;
            cell_label.TextChanged += this.Label_TextChanged;
            this.Labels.Add(cell_label);
            this.Items.Add(new PWMSignalCell(this, this.ContainsMark)
            {
                Location = new Point(0, this.Count),
                FileLabel = signal.File,
                Signal = signal.Signal
            });
            this.Count = this.Count + 1;
        }
        /// <summary>
        /// Every text change re-runs the duplicate check. An undo entry is recorded only while the
        /// label has focus, so text set by a label-change undo or redo is not recorded again,
        /// because Undo and Redo call LostFocus first.
        /// </summary>
        private void Label_TextChanged(LabelCell.TextChangeEventArgs obj)
        {
            this.CheckDupicatedLabel();
            if (obj.Cell.Focus)
            {
                var com = new UndoRedoCommand_LabelChange(this)
                {
                    Cell = obj.Cell,
                    OldText = obj.OldValue,
                    NewText = obj.NewValue
                };
                this.Push(com);
            }
        }
        /// <summary>
        /// When a label gains focus, the cell selection is cleared, so Remove acts on the edited
        /// row instead of on selected cells.
        /// </summary>
        private void Label_FocusChanged(LabelCell obj)
        {
            this.IsEditing = obj.Focus;
            if (this.IsEditing == true)
            {
                foreach (var item in this.Items)
                {
                    item.IsSelected = false;
                }
                this.CurrentCell = null;
                this.SelectedCells.Clear();
            }
        }
        private bool IsEditing { get; set; } = false;
        /// <summary>
        /// Removes focus from the label being edited, which ends the edit before a command changes
        /// the grid.
        /// </summary>
        private void LostFocus()
        {
            if (this.IsEditing == true)
            {
                this.Labels.FirstOrDefault(o => o.Focus == true).LostFocus();
            }
        }
        /// <summary>
        /// Marks a label invalid when any other label has the same text, ignoring case. This check
        /// compares the text without trimming, unlike ContainsLabel. Every label is compared with
        /// all the others.
        /// </summary>
        public void CheckDupicatedLabel()
        {
            for (int r = 0; r < this.Labels.Count; r++)
            {
                var o = this.Labels[r];
                o.Valid = this.Labels.FirstOrDefault(p => p != o && string.Compare(o.Text, p.Text, StringComparison.OrdinalIgnoreCase) == 0) == null;
            }
        }
        private ICommand _RemoveCommand;
        public ICommand RemoveCommand => _RemoveCommand ?? (_RemoveCommand = new RelayCommand(Remove, () => { return this.Labels.Count > 0; }));
        /// <summary>
        /// Removes rows in one of three ways and records them together as one undo step. With no
        /// edit and no selection, the last row is removed. While editing, the focused label's row
        /// is removed. Otherwise, every selected row is removed.
        /// </summary>
        private void Remove()
        {
            var com = new UndoRedoCommand_Rmove(this);
            if (this.IsEditing == false && this.SelectedCells.Count <= 0)
            {
                var label = this.Labels[this.Labels.Count - 1];
                this.Labels.RemoveAt(this.Labels.Count - 1);
                com.RemoveLabels.Add(label);
                // A label's matching cell is found by row position, because Location.Y is still
                // the original row until ReSize runs.
                var cell = this.Items.FirstOrDefault(o => o.Location.Y == label.Location.Y);
                this.Items.Remove(cell);
                com.RemoveItems.Add(cell);
            }
            if (this.IsEditing == true)
            {
                var label = this.Labels.FirstOrDefault(o => o.Focus == true);
                this.Labels.Remove(label);
                com.RemoveLabels.Add(label);
                var cell = this.Items.FirstOrDefault(o => o.Location.Y == label.Location.Y);
                this.Items.Remove(cell);
                com.RemoveItems.Add(cell);
            }
            if (this.SelectedCells.Count > 0)
            {
                // Rows are removed in ascending order and recorded in that order, so undo can
                // insert them back in ascending order. For example, removing rows 1 and 3 and then
                // undoing inserts at 1 and then at 3, which restores the original layout.
                foreach (var cell in this.SelectedCells.OrderBy(f => f.Location.Y))
                {
                    if (this.Items.Contains(cell) == true)
                    {
                        int index = this.Items.IndexOf(cell);
                        // Labels and Items stay index-aligned, so the cell's index also locates
                        // its label.
                        com.RemoveLabels.Add(this.Labels[index]);
                        this.Labels.RemoveAt(index);
                        com.RemoveItems.Add(cell);
                        this.Items.Remove(cell);
                    }
                }
            }
            this.SelectedCells.Clear();

            // ReSize runs only after every removal, so each removed object keeps its original row
            // in Location for undo.
            this.ReSize();
            this.CheckDupicatedLabel();
            this.Push(com);
        }
        /// <summary>
        /// Sets Count from Labels.Count and renumbers each label and item so that Location.Y equals
        /// its list index. Items keep their X.
        /// </summary>
        internal void ReSize()
        {
            this.Count = this.Labels.Count;
            for (int index = 0; index < this.Labels.Count; index++)
            {
                if (this.Labels[index].Location.Y != index)
                {
                    this.Labels[index].Location = new Point(0, index);
                }
            }
            for (int index = 0; index < this.Items.Count; index++)
            {
                if (this.Items[index].Location.Y != index)
                {
                    this.Items[index].Location = new Point(this.Items[index].Location.X, index);
                }
            }
        }
        private ICommand _UndoCommand;
        public ICommand UndoCommand => _UndoCommand ?? (_UndoCommand = new RelayCommand(Undo, () => this.UndoStack.Count > 0));
        private void Undo()
        {
            this.LostFocus();
            if (this.UndoStack.Count > 0)
            {
                var com = this.UndoStack.Pop();
                com.Undo();
                this.RedoStack.Push(com);
                this.ModifySelectedCell();
            }
        }
        /// <summary>
        /// Drops selected cells whose Index is -1 after an undo or redo, so later commands do not
        /// act on them.
        /// </summary>
        private void ModifySelectedCell()
        {
            if (this.SelectedCells?.Count > 0)
            {
                for (int index = this.SelectedCells.Count - 1; index >= 0; index--)
                {
                    if (this.SelectedCells[index].Index == -1)
                    {
                        this.SelectedCells.RemoveAt(index);
                    }
                }
            }
        }
        private ICommand _RedoCommand;
        public ICommand RedoCommand => _RedoCommand ?? (_RedoCommand = new RelayCommand(Redo, () => this.RedoStack.Count > 0));
        private void Redo()
        {
            this.LostFocus();
            if (this.RedoStack.Count > 0)
            {
                var com = this.RedoStack.Pop();
                com.Redo();
                this.UndoStack.Push(com);
                this.ModifySelectedCell();
            }
        }
        private ICommand _ClearCommand;
        public ICommand ClearCommand => _ClearCommand ?? (_ClearCommand = new RelayCommand(Clear, () => this.SelectedCells?.Count > 0));
        /// <summary>
        /// Sets file and signal to empty strings on every selected cell. All of them are recorded,
        /// even cells that were already empty.
        /// </summary>
        private void Clear()
        {
            var com = new UndoRedoCommand_ValueChange(this);
            foreach (var cell in this.SelectedCells)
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
            this.Push(com);
        }
        private ICommand _SelectAllCommand;
        public ICommand SelectAllCommand => _SelectAllCommand ?? (_SelectAllCommand = new RelayCommand(SelectAll, () => this.Items.Count > 0));
        private void SelectAll()
        {
            this.LostFocus();
            this.SelectedCells.Clear();
            foreach (var item in this.Items)
            {
                item.IsSelected = true;
                this.SelectedCells.Add(item);
            }
            // The command can only run when Items is not empty, so Items[0] exists here.
            this.CurrentCell = this.Items[0];
        }
        private ICommand _CutCommand;
        public ICommand CutCommand => _CutCommand ?? (_CutCommand = new RelayCommand(Cut, () => this.SelectedCells?.Count > 0));
        private void Cut()
        {
            // Copy runs before Clear so the snapshot holds the values from before they were
            // cleared.
            this.Copy();
            this.Clear();
        }
        private ICommand _CopyCommand;
        public ICommand CopyCommand => _CopyCommand ?? (_CopyCommand = new RelayCommand(Copy, () => this.SelectedCells?.Count > 0));
        /// <summary>
        /// Takes a snapshot of the row, column, file and signal of each selected cell. A later
        /// change to a cell does not alter the snapshot.
        /// </summary>
        private void Copy()
        {
            this.CopyCells = new List<CopyCell>();
            foreach (var cell in this.SelectedCells)
            {
                this.CopyCells.Add(new CopyCell
                {
                    Row = cell.Location.Y,
                    Column = cell.Location.X,
                    FileLabel = cell.FileLabel,
                    Signal = cell.Signal,
                });
            }
        }
        private IList<CopyCell> CopyCells { get; set; }
        private ICommand _PasteCommand;
        public ICommand PasteCommand => _PasteCommand ?? (_PasteCommand = new RelayCommand(Paste, CanPaste));
        /// <summary>
        /// Paste needs rows in the grid, copied data, and at least one selected cell to act as the
        /// anchor.
        /// </summary>
        private bool CanPaste()
        {
            if (this.Items.Count > 0)
            {
                if (this.CopyCells?.Count > 0)
                {
                    return this.SelectedCells?.Count > 0;
                }
            }
            return false;
        }
        /// <summary>
        /// Pastes the copied rows relative to the selected cell with the smallest Index. The first
        /// copied row goes to that cell, and each other copied row keeps its distance from the
        /// first. Every overwritten value is recorded as one undo step.
        /// </summary>
        private void Paste()
        {
            var com = new UndoRedoCommand_ValueChange(this);

            var cell = this.SelectedCells.OrderBy(f => f.Index).First();
            var copy = this.CopyCells.OrderBy(f => f.Row).ToList();

            com.Data.Add(new SignalData
            {
                FileLabel = cell.FileLabel,
                Signal = cell.Signal,
                NewFileLabel = copy[0].FileLabel,
                NewSignal = copy[0].Signal,
                Index = cell.Index
            });

            cell.FileLabel = copy[0].FileLabel;
            cell.Signal = copy[0].Signal;
            for (int index = 1; index < copy.Count; index++)
            {
                // For example, if rows 2 and 4 were copied and the anchor is at row 5, the second
                // value goes to row 7.
                var offset = copy[index].Row - copy[0].Row;
                var location_y = (int)(cell.Location.Y + offset);
                // Target rows outside the grid are skipped, so pasting near the end writes only
                // the rows that exist.
                if (location_y >= 0 && location_y < this.Items.Count)
                {
                    var target = this.Items[location_y];
                    com.Data.Add(new SignalData
                    {
                        FileLabel = target.FileLabel,
                        Signal = target.Signal,
                        NewFileLabel = copy[index].FileLabel,
                        NewSignal = copy[index].Signal,
                        Index = target.Index
                    });
                    target.FileLabel = copy[index].FileLabel;
                    target.Signal = copy[index].Signal;
                }
            }
            this.Push(com);
        }
        private ICommand _ScrollChangedCommand;
        public ICommand ScrollChangedCommand => _ScrollChangedCommand ?? (_ScrollChangedCommand = new RelayCommand<System.Windows.Controls.ScrollChangedEventArgs>(ScrollChanged));
        /// <summary>
        /// Gives every label the grid's current vertical scroll offset.
        /// </summary>
        private void ScrollChanged(System.Windows.Controls.ScrollChangedEventArgs e)
        {
            foreach (var item in this.Labels)
            {
                item.Offset = e.VerticalOffset;
            }
        }
    }
}
