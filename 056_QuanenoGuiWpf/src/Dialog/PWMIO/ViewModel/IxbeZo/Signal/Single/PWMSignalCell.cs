/*
 * Holds one grid cell's file label and signal pair, shows them as "label.signal", and turns the
 * text red when the owner-supplied check rejects the pair. Mouse commands bound from the view
 * drive selection across the owning grid through its shared Items, SelectedCells and CurrentCell.
 * A plain click selects this cell alone, Ctrl toggles it, and Shift-click or entering with the
 * left button held selects the rectangle spanned from CurrentCell. Dropping a file or mark node
 * rewrites the pair, pushes an undo step with the old and new values onto the owner, then selects
 * the cell alone.
 */
using Quaneno.Gui.Wpf.Core.Mvvm;
using Quaneno.Gui.Wpf.Dialog.PWMIO.ViewModel.IxbeZo.Cell;
using Quaneno.Gui.Wpf.Dialog.PWMIO.ViewModel.IxbeZo.Signal.Multi.UndoRedo;
using Quaneno.Gui.Wpf.Dialog.PWMIO.ViewModel.IxbeZo.Signal.Single.UndoRedo;
using Quaneno.Gui.Wpf.Dialog.PWMIO.ViewModel.IxbeZo.TreeItem;
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using GalaSoft.MvvmLight.CommandWpf;
using UndoRedoCommand_ValueChange = Quaneno.Gui.Wpf.Dialog.PWMIO.ViewModel.IxbeZo.Signal.Single.UndoRedo.UndoRedoCommand_ValueChange;

namespace Quaneno.Gui.Wpf.Dialog.PWMIO.ViewModel.IxbeZo.Signal.Single
{
    public class PWMSignalCell : CellBase
    {
        /// <summary>
        /// containsMark is asked about the current FileLabel and Signal each time either one
        /// changes.
        /// </summary>
        public PWMSignalCell(GridViewModel_Single owner, Func<string, string, bool> containsMark)
        {
            Width = CellWidth;
            Height = CellHeigh;
            Owner = owner;
            ContainsMark = containsMark;
        }

        private GridViewModel_Single Owner { get; }
        private Func<string, string, bool> ContainsMark { get; }

        /// <summary>
        /// Computed by searching the owner's Items on every read, so it follows the cell's current
        /// position rather than a stored number.
        /// </summary>
        public int Index => Owner.Items.IndexOf(this);

        private string _FileLabel;
        public string FileLabel
        {
            get => _FileLabel;
            set
            {
                // Besides its own name, the setter also raises Text, because Text is derived from
                // this value, and it re-runs the validity check.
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
            get => _Signal;
            set
            {
                // Mirrors the FileLabel setter: it raises Text and re-checks validity, because
                // both depend on the pair.
                if (_Signal != value)
                {
                    _Signal = value;
                    RaisePropertyChanged("Signal");
                    RaisePropertyChanged("Text");
                    CheckValid();
                }
            }
        }
        /// <summary>
        /// For example, FileLabel "A" and Signal "B" give "A.B". If either one is null or
        /// whitespace, the cell shows "X".
        /// </summary>
        public string Text => !string.IsNullOrWhiteSpace(FileLabel) && !string.IsNullOrWhiteSpace(Signal) ? FileLabel + "." + Signal : "X";

        private Point _location;
        public override Point Location
        {
            get => _location;
            set
            {
                if (_location != value)
                {
                    _location = value;
                    RaisePropertyChanged("Location");
                    // The cell is placed by grid position with a one-unit gap. With Width 40 and
                    // Height 20, Location (2,3) gives a margin of (82,63).
                    Margin = new Thickness(Location.X * (Width + 1), Location.Y * (Height + 1), 0, 0);
                }
            }
        }

        private void CheckValid()
        {
            // If the check returns false, the text turns red. If it returns true, or no check was
            // supplied (the null-conditional yields null and null == true is false), the text
            // stays black.
            ForegroundColor = !ContainsMark?.Invoke(FileLabel, Signal) == true ? Brushes.Red : Brushes.Black;
        }

        private Brush _ForegroundColor = Brushes.Black;
        public Brush ForegroundColor
        {
            get => _ForegroundColor;
            set
            {
                if (_ForegroundColor != value)
                {
                    _ForegroundColor = value;
                    RaisePropertyChanged("ForegroundColor");
                }
            }
        }

        private Thickness _margin;
        public Thickness Margin
        {
            get => _margin;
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
        /// Clears the selection flag on every other cell and makes this cell the anchor that Shift
        /// and drag ranges start from.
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

        private void MultiSelected()
        {
            // With no anchor, nothing changes, so a drag that starts before any cell was clicked
            // selects nothing.
            if (Owner.CurrentCell != null)
            {
                // The range is inclusive on both axes. An anchor at (1,4) and this cell at (3,2)
                // select x 1..3 and y 2..4.
                var bx = Math.Min(Owner.CurrentCell.Location.X, Location.X);
                var ex = Math.Max(Owner.CurrentCell.Location.X, Location.X);

                var by = Math.Min(Owner.CurrentCell.Location.Y, Location.Y);
                var ey = Math.Max(Owner.CurrentCell.Location.Y, Location.Y);

                // CurrentCell is left as it is, so repeated Shift-clicks or drags keep growing
                // from the same anchor.
                Owner.SelectedCells.Clear();
                foreach (PWMSignalCell item in Owner.Items)
                {
                    if (item.Location.X < bx || item.Location.X > ex || item.Location.Y < by || item.Location.Y > ey)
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
        }

        private ICommand _MouseLeftButtonDownCommand;
        public ICommand MouseLeftButtonDownCommand => _MouseLeftButtonDownCommand ?? (_MouseLeftButtonDownCommand = new RelayCommand<MouseButtonEventArgs>(MouseLeftButtonDown));

        private void MouseLeftButtonDown(MouseButtonEventArgs e)
        {
            // Ctrl toggles only this cell and moves the anchor here, even when the toggle
            // deselects it.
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
                // Without an anchor, Shift acts like a first pick. It adds this cell but leaves
                // any existing selection in place.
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
        public ICommand MouseEnterCommand => _MouseEnterCommand ?? (_MouseEnterCommand = new RelayCommand<MouseEventArgs>(MouseEnter));

        private void MouseEnter(MouseEventArgs e)
        {
            // Entering a cell while the left button is down extends the rectangle from the anchor,
            // which gives drag selection.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                MultiSelected();
            }
        }

        private ICommand _DropCommand;
        public ICommand DropCommand => _DropCommand ?? (_DropCommand = new RelayCommand<DragEventArgs>(Drop));

        private void Drop(DragEventArgs e)
        {
            // A drop is acted on only when it is a copy and KeyStates carries no key or button
            // flags.
            if (e.Effects == DragDropEffects.Copy && e.KeyStates == 0)
            {
                if (e.Data.GetDataPresent(typeof(FileNodeViewModel)))
                {
                    var fileNode = (FileNodeViewModel)e.Data.GetData(typeof(FileNodeViewModel));
                    // A file node is accepted only if it contains this cell's signal, so the
                    // signal is kept and only the file label is replaced.
                    if (fileNode.ContainsSignal(Signal))
                    {
                        // The command records the old values before the setters run, then it is
                        // pushed after the cell has already applied the change.
                        var command = new UndoRedoCommand_ValueChange(Owner);

                        command.Data.Add(new SignalData()
                        {
                            FileLabel = FileLabel,
                            Signal = Signal,
                            NewFileLabel = fileNode.Name,
                            NewSignal = Signal,
                            Index = Index,
                        });

                        FileLabel = fileNode.Name;

                        Owner.Push(command);

                        SingleSelected();
                    }
                }

                if (e.Data.GetDataPresent(typeof(MarkNodeViewModel)))
                {
                    var markNode = (MarkNodeViewModel)e.Data.GetData(typeof(MarkNodeViewModel));
                    {
                        var command = new UndoRedoCommand_ValueChange(Owner);

                        command.Data.Add(new SignalData()
                        {
                            FileLabel = FileLabel,
                            Signal = Signal,
                            NewFileLabel = markNode.Parent.Name,
                            NewSignal = markNode.Name,
                            Index = Index,
                        });

                        // A mark node replaces both parts: the file label comes from the mark's
                        // parent and the signal from the mark itself, with no containment check.
                        FileLabel = markNode.Parent.Name;
                        Signal = markNode.Name;

                        Owner.Push(command);

                        SingleSelected();
                    }
                }
            }
        }
    }
}
