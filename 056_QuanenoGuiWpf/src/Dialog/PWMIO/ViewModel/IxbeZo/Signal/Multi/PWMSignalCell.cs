/*
 * One cell of the signal grid, holding a file label and a signal name shown as "file.signal".
 * Changing either value recolors the cell through the owner's mark check. Mouse commands drive
 * selection: plain clicks select one cell, Ctrl toggles, and Shift or a drag selects the rectangle
 * between the owner's CurrentCell anchor and this cell. Drops from the tree change the cell's
 * values and push an undo command to the owner.
 */
using Quaneno.Gui.Wpf.Core.Mvvm;
using Quaneno.Gui.Wpf.Dialog.PWMIO.ViewModel.IxbeZo.Cell;
using Quaneno.Gui.Wpf.Dialog.PWMIO.ViewModel.IxbeZo.Signal.Multi.UndoRedo;
using Quaneno.Gui.Wpf.Dialog.PWMIO.ViewModel.IxbeZo.TreeItem;
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using GalaSoft.MvvmLight.CommandWpf;

namespace Quaneno.Gui.Wpf.Dialog.PWMIO.ViewModel.IxbeZo.Signal.Multi
{
    public class PWMSignalCell : CellBase
    {
        public PWMSignalCell(GridViewModel owner, Func<string, string, bool> containsMark)
        {
            Width = CellWidth;
            Height = CellHeigh;
            Owner = owner;
            ContainsMark = containsMark;
        }

        
        /// <summary>
        /// Shared grid that holds every cell, the selection, the anchor cell and the undo stack.
        /// </summary>
        private GridViewModel Owner { get; }
        /// <summary>
        /// Answers whether the tree has the given file and signal. It may be null.
        /// </summary>
        private Func<string, string, bool> ContainsMark { get; }

        /// <summary>
        /// Found by a linear search of the owner's Items, so it is -1 for a cell not in that list.
        /// </summary>
        public int Index
        {
            get { return Owner.Items.IndexOf(this); }
        }

        private string _FileLabel;

        public string FileLabel
        {
            get { return _FileLabel; }
            set
            {
                if (_FileLabel != value)
                {
                    _FileLabel = value;
                    RaisePropertyChanged("FileLabel");
                    RaisePropertyChanged("Text");
                    CheckValid();
                }
            }
        }

        private string _Signal;

        public string Signal
        {
            get { return _Signal; }
            set
            {
                if (_Signal != value)
                {
                    _Signal = value;
                    RaisePropertyChanged("Signal");
                    RaisePropertyChanged("Text");
                    CheckValid();
                }
            }
        }

        private void CheckValid()
        {
            // Red only when the check returns false. With no check, the null result is not false,
            // so the cell stays black.
            ForegroundColor = ContainsMark?.Invoke(FileLabel, Signal) == false ? Brushes.Red : Brushes.Black;
        }

        private Brush _ForegroundColor = Brushes.Black;
        public Brush ForegroundColor
        {
            get { return _ForegroundColor; }
            set
            {
                if (_ForegroundColor != value)
                {
                    _ForegroundColor = value;
                    RaisePropertyChanged("ForegroundColor");
                }
            }
        }

        public string Text
        {
            get
            {
                // Shows "X" unless both parts hold non-blank text, so a cell with a file but no
                // signal still reads "X".
                if (!string.IsNullOrWhiteSpace(FileLabel) && !string.IsNullOrWhiteSpace(Signal))
                    return FileLabel + "." + Signal;
                return "X";
            }
        }

        private Point _location;
        public override Point Location
        {
            get { return _location; }
            set
            {
                if (_location != value)
                {
                    _location = value;
                    RaisePropertyChanged("Location");
                    // Each step adds one unit to the cell size as a gap. If Width were 60, X = 2
                    // would give a left margin of 122.
                    Margin = new Thickness(Location.X * (Width + 1), Location.Y * (Height + 1), 0, 0);
                }
            }
        }

        private Thickness _margin;
        public Thickness Margin
        {
            get { return _margin; }
            set
            {
                if (_margin != value)
                {
                    _margin = value;
                    RaisePropertyChanged("Margin");
                }
            }
        }


        /// <summary>
        /// Clears every other cell's selection and makes this cell both the anchor and the only
        /// selected cell.
        /// </summary>
        private void SingleSelected()
        {
            foreach (PWMSignalCell item in Owner.Items)
            {
                item.IsSelected = item == this;
            }
            Owner.CurrentCell = this;
            Owner.SelectedCells.Clear();
            Owner.SelectedCells.Add(this);
        }

        /// <summary>
        /// Replaces the selection with every cell inside the rectangle spanned by the anchor and
        /// this cell, edges included. The anchor itself does not move.
        /// </summary>
        private void MultiSelected()
        {
            if (Owner.CurrentCell == null)
            {
                return;
            }
            // Example: anchor (1,0) and this cell at (3,2) select X from 1 to 3 and Y from 0 to 2,
            // which is nine cells.
            double minx = Math.Min(Owner.CurrentCell.Location.X, this.Location.X);
            double maxx = Math.Max(Owner.CurrentCell.Location.X, this.Location.X);
            double miny = Math.Min(Owner.CurrentCell.Location.Y, this.Location.Y);
            double maxy = Math.Max(Owner.CurrentCell.Location.Y, this.Location.Y);

            Owner.SelectedCells.Clear();
            foreach (PWMSignalCell item in Owner.Items)
            {
                if (item.Location.X < minx || item.Location.X > maxx || item.Location.Y < miny || item.Location.Y > maxy)
                {
                    item.IsSelected = false;
                }
                else
                {
                    item.IsSelected = true;
                    Owner.SelectedCells.Add(item);
                }
            }
        }

        private ICommand _MouseLeftButtonDownCommand;

        public ICommand MouseLeftButtonDownCommand
        {
            get
            {
                return _MouseLeftButtonDownCommand ?? (_MouseLeftButtonDownCommand = new RelayCommand<MouseButtonEventArgs>(MouseLeftButtonDown));
            }
        }

        private void MouseLeftButtonDown(MouseButtonEventArgs e)
        {
            // Ctrl is tested first, so Ctrl+Shift acts as a Ctrl toggle. The toggled cell becomes
            // the new anchor either way.
            if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
            {
                IsSelected = !IsSelected;
                Owner.CurrentCell = this;
                if (IsSelected)
                {
                    Owner.SelectedCells.Add(this);
                }
                else
                {
                    Owner.SelectedCells.Remove(this);
                }
            }
            else if (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift))
            {
                // With no anchor yet, Shift only adds this cell and makes it the anchor, leaving
                // other selections as they are.
                if (Owner.CurrentCell == null)
                {
                    IsSelected = true;
                    Owner.CurrentCell = this;
                    Owner.SelectedCells.Add(this);
                }
                else
                {
                    MultiSelected();
                }
            }
            else
            {
                SingleSelected();
            }
        }

        private ICommand _MouseEnterCommand;

        public ICommand MouseEnterCommand
        {
            get
            {
                return _MouseEnterCommand ?? (_MouseEnterCommand = new RelayCommand<MouseEventArgs>(MouseEnter));
            }
        }

        private void MouseEnter(MouseEventArgs e)
        {
            // Entering a cell with the left button held grows the rectangle from the anchor, which
            // gives drag selection.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                MultiSelected();
            }
        }

        private ICommand _DropCommand;

        public ICommand DropCommand
        {
            get
            {
                return _DropCommand ?? (_DropCommand = new RelayCommand<DragEventArgs>(Drop));
            }
        }

        private void Drop(DragEventArgs e)
        {
            switch (e.Effects)
            {
                case DragDropEffects.Copy:
                    // Only a plain copy drop, with no keys or mouse buttons reported, changes the
                    // cell. All other drops are ignored.
                    if (e.KeyStates == DragDropKeyStates.None)
                    {
                        if (e.Data.GetDataPresent(typeof(FileNodeViewModel)))
                        {
                            FileNodeViewModel sender = (FileNodeViewModel)e.Data.GetData(typeof(FileNodeViewModel));
                            // A file node keeps the current signal and swaps only the file label,
                            // and only if that file has the signal.
                            if (sender.ContainsSignal(Signal))
                            {
                                // Old values are captured before the properties change, so the
                                // undo entry holds what the cell showed before the drop.
                                UndoRedoCommand_ValueChange command1 = new UndoRedoCommand_ValueChange(this.Owner);
                                command1.Data.Add(new SignalData
                                {
                                    FileLabel = FileLabel,
                                    Signal = Signal,
                                    NewFileLabel = sender.Name,
                                    NewSignal = Signal,
                                    Index = Index
                                });
                                // Set directly rather than through the command. The setter also
                                // reruns the validity color.
                                FileLabel = sender.Name;
                                Owner.Push(command1);
                                SingleSelected();
                            }
                        }
                        // Tested independently of the file-node branch, so data holding both kinds
                        // runs both updates.
                        if (e.Data.GetDataPresent(typeof(MarkNodeViewModel)))
                        {
                            MarkNodeViewModel sender = (MarkNodeViewModel)e.Data.GetData(typeof(MarkNodeViewModel));
                            UndoRedoCommand_ValueChange command1 = new UndoRedoCommand_ValueChange(this.Owner);
                            command1.Data.Add(new SignalData
                            {
                                FileLabel = FileLabel,
                                Signal = Signal,
                                NewFileLabel = sender.Parent.Name,
                                NewSignal = sender.Name,
                                Index = Index
                            });
                            // A mark node sets the file from its parent and the signal from
                            // itself, with no containment check.
                            FileLabel = sender.Parent.Name;
                            Signal = sender.Name;
                            Owner.Push(command1);
                            SingleSelected();
                        }
                    }
                    break;
                default:
                    break;
            }
        }
    }

}
