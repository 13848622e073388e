/*
 * Holds one bindable string, Symbol, and raises a change notice only when an assignment differs
 * from the stored text; null is also a valid value.
 */
namespace Quaneno.QCode.Wpf.ViewModel.Debug
{
    public class AddWatchViewModel : GalaSoft.MvvmLight.ViewModelBase
    {
        private string _Symbol;
        public string Symbol
        {
            get => _Symbol;
            set
            {
                if (_Symbol != value)
                {
                    _Symbol = value;
                    RaisePropertyChanged(nameof(Symbol));
                }
            }
        }
    }

}
