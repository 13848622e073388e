/*
 * Base view-model for each cell in the matrix grid. Every cell has a fixed size and turns its grid
 * coordinates into a pixel margin. Its text, selection and colour raise change notifications for
 * binding.
 */
using GalaSoft.MvvmLight;
using System.Windows;
using System.Windows.Media;

namespace Quaneno.QCode.Wpf.ViewModel.MatrixKey.MatrixCell {
    public class MatrixCellBase : ViewModelBase {
        /// <summary>
        /// The size is taken from the static constants, and subclasses may change it through the
        /// protected setters.
        /// </summary>
        protected MatrixCellBase() {
            Width = CellWidth;
            Height = CellHeigh;
        }
        public static int CellWidth => 48;
        public static int CellHeigh => 22;
        public double Width { get; protected set; }
        public double Height { get; protected set; }

        private Point _location;
        /// <summary>
        /// 表格位置
        /// </summary>
        public Point Location {
            get {
                return _location;
            }
            set {
                if (_location != value) {
                    _location = value;
                    RaisePropertyChanged("Location");
                    // The margin is recomputed only after Location's own notification has been
                    // raised. Each step adds one pixel of gap, so Location (3, 2) gives a left
                    // margin of 3 * (48 + 1) = 147 and a top margin of 2 * (22 + 1) = 46.
                    Margin = new Thickness(Location.X * (Width + 1), Location.Y * (Height + 1), 0, 0);
                }
            }
        }

        private Thickness _margin;
        /// <summary>
        /// 表格間隔
        /// </summary>
        public Thickness Margin {
            get {
                return _margin;
            }
            set {
                if (_margin != value) {
                    _margin = value;
                    RaisePropertyChanged("Margin");
                }
            }
        }



        private string _text = string.Empty;

        public virtual string Text {
            get { return _text; }
            set {
                if (_text != value) {
                    _text = value;
                    RaisePropertyChanged("Text");
                }
            }
        }
        private bool _selected;
        public bool Selected {
            get {
                return _selected;
            }
            set {
                if (_selected != value) {
                    _selected = value;
                    RaisePropertyChanged("Selected");
                }
            }
        }

        /// <summary>
        /// White is the default colour; MatrixBodyCell switches to black in its constructor.
        /// </summary>
        private Brush _Foreground = Brushes.White;
        public Brush Foreground {
            get { return _Foreground; }
            set {
                if (_Foreground != value) {
                    _Foreground = value;
                    RaisePropertyChanged("Foreground");
                }
            }
        }
    }
}
