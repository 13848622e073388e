/*
 * Holds the Rx option edited in the NY9UB option window; Load fills it from the mask ROM, Save
 * copies it back, and the setter notifies only on change.
 */
using Quaneno.Core;
using GalaSoft.MvvmLight;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY9UB.ViewModel.UserControls
{
    public class RxOptionViewModel : ViewModelBase
    {
        private RxOption _rxOption;
        public RxOption RxOption
        {
            get => _rxOption;
            set
            {
                if (_rxOption == value)
                {
                    return;
                }

                _rxOption = value;
                RaisePropertyChanged();
            }
        }
    }
}
