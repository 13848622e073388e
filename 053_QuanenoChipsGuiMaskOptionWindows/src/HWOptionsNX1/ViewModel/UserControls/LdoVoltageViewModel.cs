/*
 * Holds the selected LDO voltage for the panel's binding. The setter ignores a value equal to the
 * current one, and otherwise stores it and raises PropertyChanged.
 */
using GalaSoft.MvvmLight;
using Quaneno.Core;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNX1.ViewModel.UserControls
{
    /// <summary>
    /// The 3.3 V regulator (LDO) level panel.
    /// </summary>
    public class LdoVoltageViewModel : ViewModelBase
    {
        private LdoVoltage _ldoVoltage;

        public LdoVoltage LdoVoltage
        {
            get { return _ldoVoltage; }
            set
            {
                if (_ldoVoltage == value) return;
                _ldoVoltage = value;
                RaisePropertyChanged(nameof(LdoVoltage));
            }
        }
    }
}
