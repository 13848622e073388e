/*
 * Represents one row of the QIO grid: a pin (port and foot) and the QIO number assigned to it,
 * with its display text, colour and selection behaviour. Each cell drives the shared selection in
 * its owning GridViewModel. A plain click selects the cell alone and Ctrl toggles it. Shift, or
 * dragging with the left button held, selects the range between the owner's CurrentCell anchor and
 * this cell.
 */
using Quaneno.Core;
using Quaneno.Gui.Wpf.Core.Mvvm;
using System.Windows.Media;
using System.Windows.Input;
using Quaneno.Gui.Wpf.Dialog.PWMIO.ViewModel.IxbeZo.Cell;
using System.Linq;
using GalaSoft.MvvmLight.CommandWpf;

namespace Quaneno.Gui.Wpf.Dialog.QIO.IxbeZo.ViewModel
{
    public class QioCell : CellBase
    {
        #region "Constructor"
        public QioCell(GridViewModel owner)
        {
            this.Width = CellWidth;
            this.Height = CellHeigh;
            this.Owner = owner;
        }
        #endregion

        #region "Parent"
        private GridViewModel Owner { get; }
        #endregion

        #region "From Parent"
        #region "Color"
        public Brush ForegroundColor
        {
            get
            {
                // Red marks a QIO that another cell shares, as set by TableViewModel's validity
                // check.
                if (!this.Valid)
                    return Brushes.Red;

                return Brushes.Black;
            }
        }
        public Brush BackgroundColor => Brushes.LightGray;
        #endregion
        #endregion

        #region "For GridViewModel"
        #region "Location"
        private System.Windows.Point _location;
        public override System.Windows.Point Location
        {
            get => this._location;
            set
            {
                if (this._location != value)
                {
                    this._location = value;
                    this.RaisePropertyChanged(nameof(Location));
                    // Rows are stacked by margin, with a top offset of the row times (height plus
                    // one). For example, row 2 with height 20 sits at 42, matching GridViewModel's
                    // ControlHeight.
                    this.Margin = new System.Windows.Thickness(0, this.Location.Y * (this.Height + 1), 0, 0);
                }
            }
        }
        private System.Windows.Thickness _margin;
        public System.Windows.Thickness Margin
        {
            get => this._margin;
            set
            {
                if (this._margin != value)
                {
                    this._margin = value;
                    this.RaisePropertyChanged(nameof(Margin));
                }
            }
        }
        #endregion

        public MicronPort Port { get; set; }
        public int Feet { get; set; }
        #endregion

        #region "Cell Content"
        public string Pin
        {
            get => string.Format("{0}.{1}", this.Port, this.Feet);
        }
        private int _QIO;
        public int QIO
        {
            get => this._QIO;
            set
            {
                if (this._QIO != value)
                {
                    this._QIO = value;
                    // Notifies Text, the derived display value, because QIO is shown through it.
                    this.RaisePropertyChanged(nameof(Text));
                }
            }
        }
        public string Text
        {
            get
            {
                // A negative QIO means no assignment and shows X; for example, 5 shows Q5.
                return this.QIO >= 0 ? string.Format("Q{0}", QIO) : "X";
            }
        }
        #endregion

        private bool _Valid = true;
        public bool Valid
        {
            get => _Valid;
            set
            {
                if (this._Valid != value)
                {
                    this._Valid = value;
                    // Only ForegroundColor depends on Valid, so that is the notification raised.
                    this.RaisePropertyChanged(nameof(ForegroundColor));
                }
            }
        }

        #region "Selection"
        /// <summary>
        /// Deselects every other cell and makes this cell the anchor for later Shift or drag
        /// ranges. It then resets the selection list to this cell alone.
        /// </summary>
        private void SingleSelected()
        {
            for (int i = 0; i < this.Owner.Items.Count; i++)
            {
                this.Owner.Items[i].IsSelected = (this.Owner.Items[i] == this);
            }
            this.Owner.CurrentCell = this;
            this.Owner.SelectedCells.Clear();
            this.Owner.SelectedCells.Add(this);
        }

        private void MultiSelected()
        {
            // Without an anchor there is no range to select.
            if (this.Owner.CurrentCell == null)
                return;

            // The bounds span the anchor and this cell in either direction; for example, an anchor
            // at row 4 and this cell at row 1 select rows 1 to 4. The anchor is left unchanged, so
            // the range can be redrawn as the pointer moves.
            var sx = System.Math.Min(this.Owner.CurrentCell.Location.X, this.Location.X);
            var ex = System.Math.Max(this.Owner.CurrentCell.Location.X, this.Location.X);
            var sy = System.Math.Min(this.Owner.CurrentCell.Location.Y, this.Location.Y);
            var ey = System.Math.Max(this.Owner.CurrentCell.Location.Y, this.Location.Y);

            // The list is rebuilt so that cells outside the new range drop out.
            this.Owner.SelectedCells.Clear();
            for (int i = 0; i < this.Owner.Items.Count; i++)
            {
                var item = this.Owner.Items[i];
                if (item.Location.X < sx || item.Location.X > ex || item.Location.Y < sy || item.Location.Y > ey)
                {
                    item.IsSelected = false;
                }
                else
                {
                    item.IsSelected = true;
                    this.Owner.SelectedCells.Add(item);
                }
            }
        }

        private ICommand _MouseLeftButtonDownCommand;
        public ICommand MouseLeftButtonDownCommand
        {
            get => _MouseLeftButtonDownCommand ?? (_MouseLeftButtonDownCommand = new RelayCommand<MouseButtonEventArgs>(this.MouseLeftButtonDown));
        }
        private void MouseLeftButtonDown(MouseButtonEventArgs e)
        {

            // Ctrl is tested before Shift, so Ctrl+Shift acts as a toggle, and the toggled cell
            // also becomes the anchor.
            if (System.Windows.Input.Keyboard.IsKeyDown(Key.LeftCtrl) || System.Windows.Input.Keyboard.IsKeyDown(Key.RightCtrl))
            {
                this.IsSelected = !this.IsSelected;
                this.Owner.CurrentCell = this;

                if (this.IsSelected)
                    this.Owner.SelectedCells.Add(this);
                else
                    this.Owner.SelectedCells.Remove(this);
            }
            else if (System.Windows.Input.Keyboard.IsKeyDown(Key.LeftShift) || System.Windows.Input.Keyboard.IsKeyDown(Key.RightShift))
            {
                // Shift with no anchor yet just starts a selection at this cell.
                if (this.Owner.CurrentCell == null)
                {
                    this.IsSelected = true;
                    this.Owner.CurrentCell = this;
                    this.Owner.SelectedCells.Add(this);
                }
                else
                {
                    this.MultiSelected();
                }
            }
            else
            {
                this.SingleSelected();
            }
        }

        private ICommand _MouseEnterCommand;
        public ICommand MouseEnterCommand
        {
            get => _MouseEnterCommand ?? (_MouseEnterCommand = new RelayCommand<MouseEventArgs>(this.MouseEnter));
        }
        private void MouseEnter(MouseEventArgs e)
        {
            // Entering a cell with the left button held extends the range from the anchor, which
            // gives drag selection.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.MultiSelected();
            }
        }
        #endregion
    }
}
