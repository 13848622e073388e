/*
 * Keeps the selected VDD voltage for the panel's binding. The setter raises PropertyChanged only
 * when the value really changes, so assigning the current voltage again is ignored.
 */
using GalaSoft.MvvmLight;
using Quaneno.Core;

namespace Quaneno.Chips.Gui.MaskOptionWindows.Common.ViewModel
{
    /// <summary>
    /// The VDD voltage panel.
    /// </summary>
    public class VddOptionViewModel : ViewModelBase
    {
        private VddVoltage _vdd;

        public VddVoltage Vdd
        {
            get { return _vdd; }
            set
            {
                if (_vdd == value) return;
                _vdd = value;
                RaisePropertyChanged(nameof(Vdd));
            }
        }
    }
}
