/*
 * Holds the cells of a one-column grid of pin-to-QIO assignments, together with the shared
 * selection that the cells update themselves. It also exposes the control size the view binds to.
 * Add appends a cell whose row equals its index, and the height grows by one row per cell.
 */
using Quaneno.Core;
using Quaneno.Gui.Wpf.Core.Mvvm;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using GalaSoft.MvvmLight;

namespace Quaneno.Gui.Wpf.Dialog.QIO.IxbeZo.ViewModel
{
    public class GridViewModel : ViewModelBase
    {
        private int _Count;
        private double _ControlWidth;

        public ObservableCollection<QioCell> Items { get; } = new ObservableCollection<QioCell>();

        /// <summary>
        /// A plain list rather than an observable one: QioCell fills and clears it, and
        /// TableViewModel reads it to apply a signal.
        /// </summary>
        public IList<QioCell> SelectedCells { get; } = new List<QioCell>();

        public GridViewModel()
        {
            // Two cell widths plus two units of spacing; for example, a cell width of 40 gives 82.
            this.ControlWidth = GridViewModel.CellWidth * 2 + 2;
        }

        public int Count
        {
            get => _Count;
            set
            {
                if (this._Count != value)
                {
                    this._Count = value;
                    this.RaisePropertyChanged(nameof(Count));
                }
            }
        }

        public static int CellWidth
        {
            get => PWMIO.ViewModel.IxbeZo.Cell.CellBase.CellWidth;
        }

        public static int CellHeight
        {
            get => PWMIO.ViewModel.IxbeZo.Cell.CellBase.CellHeigh;
        }

        internal QioCell CurrentCell { get; set; }

        public double ControlWidth
        {
            get => _ControlWidth;
            set
            {
                if (this._ControlWidth != value)
                {
                    this._ControlWidth = value;
                    this.RaisePropertyChanged(nameof(ControlWidth));
                }
            }
        }

        public double ControlHeight
        {
            // Each row takes CellHeight plus a one-unit gap, which matches the top margin QioCell
            // derives from its row. For example, height 20 with 3 items gives 63. The property has
            // no setter, so Add raises its change itself.
            get => (CellHeight + 1) * this.Items.Count;
        }

        public void Add(MicronPort port, int feet, int qio)
        {
            var cell = new QioCell(this)
            {
                Port = port,
                Feet = feet,
                Location = new Point(0, this.Items.Count),
                QIO = qio
            };

            Items.Add(cell);

            this.RaisePropertyChanged(nameof(ControlHeight));
        }
    }
}
