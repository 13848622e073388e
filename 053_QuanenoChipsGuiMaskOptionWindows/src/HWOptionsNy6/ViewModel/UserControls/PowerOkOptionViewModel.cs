/*
 * Stores the power-OK OptionSwitch for the panel's binding. An equal value is ignored, and a
 * different one is stored and announced through PropertyChanged.
 */
using GalaSoft.MvvmLight;
using Quaneno.Core;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNy6.ViewModel.UserControls
{
    /// <summary>
    /// The power-OK function panel.
    /// </summary>
    public class PowerOkOptionViewModel : ViewModelBase
    {
        private OptionSwitch _powerOk;

        public OptionSwitch PowerOk
        {
            get { return _powerOk; }
            set
            {
                if (_powerOk == value) return;
                _powerOk = value;
                RaisePropertyChanged(nameof(PowerOk));
            }
        }
    }
}
