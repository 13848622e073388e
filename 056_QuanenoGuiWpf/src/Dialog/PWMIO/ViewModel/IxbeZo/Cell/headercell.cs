/*
 * Header cell that places itself on a grid of fixed-size cells by turning its grid Location and a
 * horizontal Offset into a Margin. Changing Location or Offset raises a Margin notification so the
 * bound view moves the cell.
 */
using System.Windows;

namespace Quaneno.Gui.Wpf.Dialog.PWMIO.ViewModel.IxbeZo.Cell
{
    public class HeaderCell : CellBase
    {
        public HeaderCell()
        {
            this.Width = CellWidth;
            this.Height = CellHeigh;
        }

        private string _Text;
        public string Text
        {
            get { return _Text; }
            set
            {
                if (_Text != value)
                {
                    _Text = value;
                    RaisePropertyChanged(nameof(Text));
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
                    RaisePropertyChanged(nameof(Margin));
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
                    RaisePropertyChanged(nameof(Margin));
                }
            }
        }

        public Thickness Margin
        {
            // Each cell step adds one unit of gap. With Location (3, 2) and Offset 50, left is 3 ×
            // 101 − 50 = 253 and top is 2 × 27 = 54; Offset shifts only horizontally.
            get { return new Thickness(this.Location.X * (this.Width + 1) - Offset, this.Location.Y * (this.Height + 1), 0, 0); }
        }
    }
}
