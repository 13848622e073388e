/*
 * Holds the memory lock switch and the visibility of its panel. ControlVisibility starts Visible,
 * so an owner has to set it to hide the panel. Both setters raise PropertyChanged only on a real
 * change, so assigning the current switch or visibility again is silent.
 */
using System.Windows;
using GalaSoft.MvvmLight;
using Quaneno.Core;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNy6.ViewModel.UserControls
{
    /// <summary>
    /// The memory lock function panel; hidden on the chips without it.
    /// </summary>
    public class MemLockFunctionOptionViewModel : ViewModelBase
    {
        private OptionSwitch _memLockFunction;
        private Visibility _controlVisibility = Visibility.Visible;

        public OptionSwitch MemLockFunction
        {
            get { return _memLockFunction; }
            set
            {
                if (_memLockFunction == value) return;
                _memLockFunction = value;
                RaisePropertyChanged(nameof(MemLockFunction));
            }
        }

        public Visibility ControlVisibility
        {
            get { return _controlVisibility; }
            set
            {
                if (_controlVisibility == value) return;
                _controlVisibility = value;
                RaisePropertyChanged(nameof(ControlVisibility));
            }
        }
    }
}
