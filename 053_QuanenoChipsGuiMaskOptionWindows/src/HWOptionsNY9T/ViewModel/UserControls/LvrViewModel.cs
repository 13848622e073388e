/*
 * Holds one OptionSwitch value and raises a change notification only when the assigned value
 * differs from the stored one.
 */
using Quaneno.Core;
using GalaSoft.MvvmLight;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY9T.ViewModel.UserControls
{
    public class LvrViewModel : ViewModelBase
    {
        private OptionSwitch _isLvrEnable;

        public OptionSwitch IsLvrEnable
        {
            get => _isLvrEnable;
            set
            {
                if (_isLvrEnable == value)
                {
                    return;
                }
                _isLvrEnable = value;
                RaisePropertyChanged(nameof(IsLvrEnable));
            }
        }
    }
}
