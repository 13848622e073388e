/*
 * Stores the PH counter OptionSwitch for the panel's binding. Assigning the current value again is
 * ignored, and any other value is stored and announced through PropertyChanged.
 */
using GalaSoft.MvvmLight;
using Quaneno.Core;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNy6.ViewModel.UserControls
{
    /// <summary>
    /// The PH counter function panel.
    /// </summary>
    public class PhCounterFunctionOptionViewModel : ViewModelBase
    {
        private OptionSwitch _phCounterFunction;

        public OptionSwitch PhCounterFunction
        {
            get { return _phCounterFunction; }
            set
            {
                if (_phCounterFunction == value) return;
                _phCounterFunction = value;
                RaisePropertyChanged(nameof(PhCounterFunction));
            }
        }
    }
}
