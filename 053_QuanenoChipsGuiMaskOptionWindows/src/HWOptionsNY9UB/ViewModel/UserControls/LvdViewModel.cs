/*
 * Holds the Lvd voltage edited in the NY9UB option window; Load fills it from the mask ROM, Save
 * copies it back, and the setter notifies only on a real change.
 */
using Quaneno.Core;
using GalaSoft.MvvmLight;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY9UB.ViewModel.UserControls
{
    public class LvdViewModel : ViewModelBase
    {
        private LvdVoltage _lvdVoltage;
        public LvdVoltage LvdVoltage
        {
            get => _lvdVoltage;
            set
            {
                if (_lvdVoltage == value)
                {
                    return;
                }

                _lvdVoltage = value;
                RaisePropertyChanged();
            }
        }
    }
}
