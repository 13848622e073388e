/*
 * Holds the TX option for binding. The setter raises PropertyChanged only when the value differs
 * from the stored one.
 */
using Quaneno.Core;
using GalaSoft.MvvmLight;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY9S.ViewModel.UserControls
{
    public class TxOptionViewModel : ViewModelBase
    {
        private TxOption _txOption;

        public TxOption TxOption
        {
            get { return _txOption; }
            set
            {
                if (_txOption != value)
                {
                    _txOption = value;
                    RaisePropertyChanged();
                }
            }
        }
    }
}
