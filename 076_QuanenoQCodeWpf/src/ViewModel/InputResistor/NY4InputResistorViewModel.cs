using Quaneno.QCode.Core;
using System.Collections.ObjectModel;

namespace Quaneno.QCode.Wpf.ViewModel.InputResistor
{
    /// <summary>
    /// NY4 pull-up screen holding only the pin rows; it adds no grouping or options of its own.
    /// </summary>
    internal class NY4InputResistorViewModel : GalaSoft.MvvmLight.ViewModelBase
    {
        private ObservableCollection<IoResistorViewModel> _pins;

        public ObservableCollection<IoResistorViewModel> Pins { get => _pins;
            set
            {
                if (this._pins == value) return;
                this._pins = value;
                this.RaisePropertyChanged(nameof(Pins));
            }
        }
    }
}
