/*
 * One column header of the grid, holding a pin chosen from the Pins list. Changing the pin through
 * Pin records an undo step, while SetPin does not. Either way the owner then recolors all pin
 * cells so that duplicates show in red. Its margin is derived from Location and a horizontal
 * Offset, and hovering shows a combo box.
 */
using Quaneno.Gui.Wpf.Dialog.PWMIO.ViewModel.IxbeZo.Cell;
using Quaneno.Gui.Wpf.Dialog.PWMIO.ViewModel.IxbeZo.Signal.Multi.UndoRedo;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Quaneno.Gui.Wpf.Core.Mvvm;
using GalaSoft.MvvmLight.CommandWpf;

namespace Quaneno.Gui.Wpf.Dialog.PWMIO.ViewModel.IxbeZo.Signal.Multi
{
    public class PinCell : CellBase
    {

        public PinCell(GridViewModel owner, PWMPin pin)
        {
            Owner = owner;
            _Pin = pin;
            Width = CellWidth;
            Height = CellHeigh;
        }

        private GridViewModel Owner { get; }

        public string Text
        {
            get { return this.Pin.ToString(); }
        }


        private bool _ComboVisible;
        public bool ComboVisible
        {
            get { return _ComboVisible; }
            set
            {
                if (_ComboVisible != value)
                {
                    _ComboVisible = value;
                    RaisePropertyChanged("ComboVisible");
                }
            }
        }
        /// <summary>
        /// Choices for this cell. SetPin needs this list to be set.
        /// </summary>
        public IList<PWMPin> Pins { get; set; }

        internal void SetPin(PWMPin pin)
        {
            // != compares references, while Contains uses PWMPin's value Equals, so a pin outside
            // this list is ignored without any change.
            if (_Pin != pin && Pins.Contains(pin))
            {
                _Pin = pin;
                RaisePropertyChanged("Pin");
                RaisePropertyChanged("Text");
                Owner.ModifyPinColor();
            }
        }

        private Brush _ForegroundColor = Brushes.White;

        /// <summary>
        /// Compares against every pin cell of the owner, costing one pass per cell: for pins A1, A1
        /// and B2, the two A1 cells turn red and B2 stays white.
        /// </summary>
        internal void ModifyForegroundColor()
        {
            Brush color = Brushes.White;
            foreach (PinCell cell in Owner.Pins)
            {
                if (cell != this && cell.Pin.Equals(this.Pin))
                {
                    color = Brushes.Red;
                }
            }
            ForegroundColor = color;
        }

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

        private PWMPin _Pin;
        public PWMPin Pin
        {
            get { return _Pin; }
            set
            {
                if (_Pin != value)
                {

                    // The command is built from the old value before the field is overwritten, so
                    // undo can restore it.
                    Owner.Push(new UndoRedoCommand_PinChanged(this)
                    {
                        Old = this._Pin,
                        New = value,
                    });
                    _Pin = value;
                    RaisePropertyChanged("Pin");
                    RaisePropertyChanged("Text");
                    Owner.ModifyPinColor();
                }
            }
        }

        private double _Offset;
        public double Offset
        {
            get { return _Offset; }
            set
            {
                if (_Offset != value)
                {
                    _Offset = value;
                    // Margin is computed, so a change here only signals that Margin must be
                    // reread.
                    RaisePropertyChanged("Margin");
                }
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
                    RaisePropertyChanged("Margin");
                }
            }
        }

        /// <summary>
        /// Same spacing as signal cells, shifted left by Offset. For example, X = 2, Width 60 and
        /// Offset 10 give 112.
        /// </summary>
        public Thickness Margin { get { return new Thickness(Location.X * (Width + 1) - Offset, Location.Y * (Height + 1), 0, 0); } }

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
            // The combo box shows only while the pointer is over the cell and hides again on
            // leave.
            this.ComboVisible = true;
        }


        private ICommand _MouseLeaveCommand;

        public ICommand MouseLeaveCommand
        {
            get
            {
                return _MouseLeaveCommand ?? (_MouseLeaveCommand = new RelayCommand<MouseEventArgs>(MouseLeave));
            }
        }

        private void MouseLeave(MouseEventArgs e)
        {
            this.ComboVisible = false;
        }
    }
}
