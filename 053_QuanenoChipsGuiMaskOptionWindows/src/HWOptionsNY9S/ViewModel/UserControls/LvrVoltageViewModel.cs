/*
 * Holds the LVR voltage for binding, raising PropertyChanged only on a real change. The NY9
 * hardware option view model assigns V2_4 on both load and save.
 */
using Quaneno.Core;
using GalaSoft.MvvmLight;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY9S.ViewModel.UserControls
{
    public class LvrVoltageViewModel : ViewModelBase
    {
        private LvrVoltage _lvrVoltage;

        public LvrVoltage LvrVoltage
        {
            get { return _lvrVoltage; }
            set
            {
                if (_lvrVoltage != value)
                {
                    _lvrVoltage = value;
                    RaisePropertyChanged();
                }
            }
        }
    }
}
