/*
 * Holds the Tx slew rate edited in the NY9UB option window; Load fills it from the mask ROM, Save
 * copies it back, and the setter notifies only on change.
 */
using Quaneno.Core;
using GalaSoft.MvvmLight;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY9UB.ViewModel.UserControls
{
    public class TxSlewRateViewModel : ViewModelBase
    {
        private TxSlewRate _txSlewRate;
        public TxSlewRate TxSlewRate
        {
            get => _txSlewRate;
            set
            {
                if (_txSlewRate == value)
                {
                    return;
                }

                _txSlewRate = value;
                RaisePropertyChanged();
            }
        }
    }
}
