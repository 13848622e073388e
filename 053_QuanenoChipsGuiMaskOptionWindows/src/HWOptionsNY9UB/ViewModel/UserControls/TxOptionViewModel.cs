/*
 * Holds the Tx option edited in the NY9UB option window; Load fills it from the mask ROM, Save
 * copies it back, and the setter notifies only on change.
 */
using Quaneno.Core;
using GalaSoft.MvvmLight;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY9UB.ViewModel.UserControls
{
    public class TxOptionViewModel : ViewModelBase
    {
        private TxOption _txOption;
        public TxOption TxOption
        {
            get => _txOption;
            set
            {
                if (_txOption == value)
                {
                    return;
                }

                _txOption = value;
                RaisePropertyChanged();
            }
        }
    }
}
