using GalaSoft.MvvmLight;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNX1.ViewModel.UserControls
{
    /// <summary>
    /// The SPI flash supply panel: the chosen slot of its voltage list.
    /// </summary>
    public class SpiFlashVoltageViewModel : ViewModelBase
    {
        private SelectedVoltageIndex _spiVoltageIndex;

        public SelectedVoltageIndex SpiVoltageIndex
        {
            get { return _spiVoltageIndex; }
            set
            {
                if (_spiVoltageIndex == value) return;
                _spiVoltageIndex = value;
                RaisePropertyChanged(nameof(SpiVoltageIndex));
            }
        }
    }
}
