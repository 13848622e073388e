/*
 * Base view model for grid cells: fixed size constants, a size set by subclasses, and a selection
 * flag that drives a border width. Changing IsSelected raises notifications for both IsSelected
 * and BorderThickness, because the border is computed from the flag.
 */
using Quaneno.Gui.Wpf.Core.Mvvm;
using System.Windows;
using GalaSoft.MvvmLight;

namespace Quaneno.Gui.Wpf.Dialog.PWMIO.ViewModel.IxbeZo.Cell
{
    public abstract class CellBase : ViewModelBase
    {
        public abstract Point Location { get; set; }

        public static int CellWidth => 100;
        public static int CellHeigh => 26;

        public double Width { get; protected set; }
        public double Height { get; protected set; }


        private bool _IsSelected;
        public bool IsSelected
        {
            get { return _IsSelected; }
            set
            {
                if (_IsSelected != value)
                {
                    _IsSelected = value;
                    RaisePropertyChanged(nameof(this.IsSelected));
                    RaisePropertyChanged(nameof(this.BorderThickness));
                }
            }
        }
        /// <summary>
        /// Computed, not stored: 2 when selected, 0 otherwise.
        /// </summary>
        public double BorderThickness
        {
            get { return this.IsSelected ? 2 : 0; }
        }
    }
}
