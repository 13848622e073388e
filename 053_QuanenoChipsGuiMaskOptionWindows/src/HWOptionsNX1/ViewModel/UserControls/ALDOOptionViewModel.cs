using GalaSoft.MvvmLight;
using Quaneno.Core;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNX1.ViewModel.UserControls
{
    /// <summary>
    /// The analog regulator (ALDO) level panel of the bodies that take the 3.3 V level from it.
    /// </summary>
    public class ALDOOptionViewModel : ViewModelBase
    {
        private LdoVoltage _aLDOVoltage;

        public LdoVoltage ALDOVoltage
        {
            get { return _aLDOVoltage; }
            set
            {
                if (_aLDOVoltage == value) return;
                _aLDOVoltage = value;
                RaisePropertyChanged(nameof(ALDOVoltage));
            }
        }
    }
}
