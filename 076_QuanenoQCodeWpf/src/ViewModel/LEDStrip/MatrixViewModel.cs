/*
 * Models an LED matrix as a grid of cells, each with a location and an assigned IO pin.
 * MatrixViewModel keeps Items at Width times Height, clamped to 1..Max. It lays the cells out row
 * by row from the bottom and gives each cell without a pin the first unused pin. Every cell
 * reports its pin changes to its owner, which rechecks all cells for duplicates and sets each
 * cell's Valid flag. The cell then shows a message through IDataErrorInfo. Pins and Max must be
 * set before Initialize, which clamps the grid to Max and picks pins from Pins.
 */
using Quaneno.QCode.Core;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using GalaSoft.MvvmLight;
using System.Windows;

namespace Quaneno.QCode.Wpf.ViewModel.LEDStrip
{
    class MatrixViewModel: ViewModelBase
    {
        public void CheckPinDuplicate()
        {
            foreach (var item in this.Items)
            {
                // A cell is valid only if no other cell holds an equal pin. Null pins never match,
                // so several cells with no pin stay valid. Each cell is compared with every other,
                // so one full pass costs about count squared comparisons.
                item.Valid = Items.Any(o => o != item && o.Pin?.Equals(item.Pin) == true) == false;
            }
        }

        public IList<IoPin> Pins { get; set; }
        /// <summary>
        /// Returns the first pin in Pins that no cell holds. If every pin is taken or there are no
        /// cells, it returns the first entry of Pins, or null when Pins is empty.
        /// </summary>
        public IoPin GetPin()
        {
            if (Items.Count > 0)
            {
                foreach (var pin in Pins)
                {
                    if (Items.FirstOrDefault(p => p.Pin?.Equals(pin) == true) == null)
                    {
                        return pin;
                    }
                }
            }
            return Pins.FirstOrDefault();
        }

        public int Max { get; set; }

        public int Count
        {
            get { return Items.Count; }
            set
            {
                // Clamps the value into 1..Max: with Max 64, a request of 0 gives 1 and a request
                // of 100 gives 64.
                value = (value < 1 )? 1
                    : (value > Max) ? Max 
                    : value;

                if (Items.Count != value)
                {
                    // Cells are removed from and added at the end, so the remaining cells keep
                    // their pins. A new cell gets its position as Index but no pin or location
                    // here.
                    while (Items.Count > value)
                    {
                        Items.RemoveAt(Items.Count - 1);
                    }
                    while (Items.Count < value)
                    {
                        Items.Add(new CellModel(this) { Pins = Pins, Index = Items.Count });
                    }
                    this.RaisePropertyChanged(nameof(Count));
                    CheckPinDuplicate();
                }
            }
        }
        public bool Valid => Items.FirstOrDefault(o => o.Valid == false) == null;
        public CellModel this[int index] { get { return Items[index]; } }
        
        public ObservableCollection<CellModel> Items { get; } = new ObservableCollection<CellModel>();

        public int Width
        {
            get { return _Width; }
            set
            {
                if (_Width != value)
                {
                    _Width = value; RaisePropertyChanged(nameof(Width));
                    RaisePropertyChanged(nameof(ControlWidth));
                    ResizeCells();
                }
            }
        }
        public int Height
        {
            get { return _Height; }
            set
            {
                if (_Height != value)
                {
                    _Height = value; RaisePropertyChanged(nameof(Height));
                    RaisePropertyChanged(nameof(ControlHeight));
                    ResizeCells();
                }
            }
        }
        /// <summary>
        /// Each cell takes its own size plus a 3-unit gap, so Height 4 gives 4 × 33 = 132 and Width
        /// 4 gives 4 × 93 = 372.
        /// </summary>
        public double ControlHeight { get { return Height * (CellModel.Height + 3); } }
        public double ControlWidth { get { return Width * (CellModel.Width + 3); } }

        private int _Width;
        private int _Height;
        private void ResizeCells()
        {
            // When the area changes, Count is set and clamped. Every cell is then placed again,
            // and any cell without a pin gets one.
            var size = Width * Height;
            if (Count != size)
            {
                Count = size;
                for (int i = 0; i < Count; i++)
                {
                    // Rows fill left to right from the bottom row. With Width 3 and Height 2,
                    // index 0 sits at (0,1) and index 4 at (1,0).
                    Items[i].Location = new Point() { X = i % Width, Y = Height - 1 - i / Width };
                    if (Items[i].Pin == null)
                    {
                        Items[i].Pin = GetPin();
                    }
                }
            }
        }
        public void Initialize(int width, int height, IList<IoPin> pins)
        {
            var total = width * height;
            // Shrinks the height first, then the width, until the area fits Max. For example, 8 ×
            // 8 with Max 20 becomes 8 × 2 = 16.
            while (total > Max)
            {
                if (height > 1)
                {
                    total = width * (--height);

                }
                else
                {
                    total = (--width) * height;
                }
            }

            // The backing fields are set directly, so the Width and Height setters do not run
            // ResizeCells; the cells are placed in the loop below instead.
            _Width = width;
            _Height = height;
            Count = total;
            for (int i = 0; i < Count; i++)
            {
                Items[i].Location = new Point() { X = i % Width, Y = Height - 1 - i / Width };
                // A saved pin is reused only if it is in the available Pins list. Cells left
                // without a pin get one from GetPin in the next loop.
                if (i < pins.Count && Pins.Contains(pins[i]))
                {
                    Items[i].Pin = pins[i];
                }
            }
            foreach (var item in Items)
            {
                if (item.Pin == null)
                {
                    item.Pin = GetPin();
                }
            }
        }
    }

    class CellModel : ViewModelBase, System.ComponentModel.IDataErrorInfo
    {
        public CellModel(MatrixViewModel owner)
        {
            Owner = owner;
        }
        internal MatrixViewModel Owner { get; }
        public int Index { get; set; }
        public IoPin Pin
        {
            get { return _Pin; }
            set
            {
                if(_Pin!= value)
                {
                    _Pin = value;
                    RaisePropertyChanged(nameof(Pin));
                    // Every pin change runs a full duplicate check on the owner, which may change
                    // Valid on other cells too.
                    Owner.CheckPinDuplicate();
                }                
            }
        }
        public Point Location
        {
            get { return _Location; }
            set
            {
                if (_Location != value)
                {
                    _Location = value;
                    RaisePropertyChanged(nameof(Location));
                    // Margin places the cell from its grid location, using the same 3-unit gap as
                    // ControlWidth and ControlHeight.
                    this.Margin = new Thickness(Location.X * (Width + 3), Location.Y * (Height + 3), 0, 0);
                }
            }
        }
        public Thickness Margin
        {
            get { return _margin; }
            set
            {
                if (_margin != value)
                {
                    _margin = value;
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
        public double BorderThickness { get { return this.IsSelected ? 2 : 0; } }
        /// <summary>
        /// The cell size is shared by all cells, and MatrixViewModel uses it to size the whole
        /// control.
        /// </summary>
        public static double Width { get; protected set; } = 90;
        public static double Height { get; protected set; } = 30;
        public IList<IoPin> Pins { get; set; }

        public bool Valid
        {
            get { return _Valid; }
            set
            {
                if (_Valid != value)
                {
                    _Valid = value;
                    // Raises Pin rather than Valid, so the binding on Pin asks the IDataErrorInfo
                    // indexer again and shows or clears the error.
                    RaisePropertyChanged(nameof(Pin));
                }
            }
        }

        private IoPin _Pin;
        private Point _Location;
        private Thickness _margin;
        private bool _IsSelected; 
        private bool _Valid = true;

        public string Error => string.Empty;
        public string this[string columnName]
        {
            get
            {
                // Only Pin carries an error, with a message that MessageService looks up by number
                // using the pin as argument.
                if (columnName == nameof(Pin))
                {
                    if (Valid == false)
                    {
                        return MessageService.GetMessage(76, Pin);
                    }
                    this.Valid = true;
                }
                return string.Empty;
            }
        }
    }

}
