using System;
using System.Windows;
using GalaSoft.MvvmLight;

namespace Quaneno.QCode.Wpf.ViewModel.MarkState.Grid.Cell
{
    /// <summary>
    /// A cell of the mark grid, placed by its column (X) and row (Y).
    /// </summary>
    public abstract class CellBase : ViewModelBase
    {
        private bool _IsSelected;
        private Point _location;

        public static int CellWidth => 100;
        public static int CellHeigh => 26;

        public double Width { get; protected set; } = CellWidth;
        public double Height { get; protected set; } = CellHeigh;

        public Point Location
        {
            get { return _location; }
            set
            {
                if (_location != value)
                {
                    _location = value;
                    RaisePropertyChanged(nameof(Location));
                    RaisePropertyChanged(nameof(Margin));
                }
            }
        }

        public bool IsSelected
        {
            get { return _IsSelected; }
            set
            {
                if (_IsSelected != value)
                {
                    _IsSelected = value;
                    RaisePropertyChanged(nameof(IsSelected));
                    RaisePropertyChanged(nameof(BorderThickness));
                }
            }
        }

        public double BorderThickness => IsSelected ? 2 : 0;

        public abstract Thickness Margin { get; }
    }

    /// <summary>
    /// The header of a column; it moves left with the horizontal scroll offset.
    /// </summary>
    public class HeaderCell : CellBase
    {
        private string _Text;
        private double _Offset;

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

        public override Thickness Margin => new Thickness(Location.X * (Width + 1) - Offset, Location.Y * (Height + 1), 0, 0);
    }

    /// <summary>
    /// The label of a row (the state name); it moves up with the vertical scroll offset.
    /// </summary>
    public class LabelCell : CellBase
    {
        private string _Text;
        private double _Offset;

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

        public override Thickness Margin => new Thickness(Location.X * (Width + 1), Location.Y * (Height + 1) - Offset, 0, 0);
    }

    /// <summary>
    /// A value cell: the path a mark of its column goes to in the state of its row. A cell whose
    /// text names no path of the grid's preset is shown as not valid.
    /// </summary>
    public class ValueCell : CellBase
    {
        private readonly GridViewModel _owner;
        private readonly Func<string, string, bool> _containsPath;
        private string _Text = string.Empty;

        public ValueCell(GridViewModel owner, Func<string, string, bool> containsPath)
        {
            _owner = owner;
            _containsPath = containsPath;
        }

        public string Text
        {
            get { return _Text; }
            set
            {
                if (_Text != value)
                {
                    _Text = value ?? string.Empty;
                    RaisePropertyChanged(nameof(Text));
                    RaisePropertyChanged(nameof(Valid));
                }
            }
        }

        public bool Valid => _containsPath == null || string.IsNullOrWhiteSpace(_Text) || _containsPath(_owner.PresetName, _Text.Trim());

        /// <summary>
        /// The position in the grid's row-major list of cells.
        /// </summary>
        public int Index => _owner.Items.IndexOf(this);

        public override Thickness Margin => new Thickness(Location.X * (Width + 1), Location.Y * (Height + 1), 0, 0);
    }
}
