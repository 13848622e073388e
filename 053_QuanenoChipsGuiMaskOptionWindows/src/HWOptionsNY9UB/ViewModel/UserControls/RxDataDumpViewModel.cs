/*
 * Holds the Rx data dump choice edited in the NY9UB option window; Load fills it from the mask
 * ROM, Save copies it back, and the setter notifies only on change.
 */
using Quaneno.Core;
using GalaSoft.MvvmLight;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY9UB.ViewModel.UserControls
{
    public class RxDataDumpViewModel : ViewModelBase
    {
        private RxDataDump _rxDataDump;
        public RxDataDump RxDataDump
        {
            get => _rxDataDump;
            set
            {
                if (_rxDataDump == value)
                {
                    return;
                }

                _rxDataDump = value;
                RaisePropertyChanged();
            }
        }
    }
}
