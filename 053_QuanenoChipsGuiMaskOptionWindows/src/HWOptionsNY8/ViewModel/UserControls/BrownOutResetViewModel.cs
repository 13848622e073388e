/*
 * View model for a brown-out reset switch and the visibility of its control. Both setters store a
 * new value and raise PropertyChanged only when it differs from the stored one. No callback is
 * exposed, so an owner must watch PropertyChanged to see changes.
 */
using System.Windows;
using Quaneno.Core;
using GalaSoft.MvvmLight;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel.UserControls
{
    class BrownOutResetViewModel : ViewModelBase
    {
        private OptionSwitch _brownOutReset;
        /// <summary>
        /// Left unset, so the control starts Visible, which is the Visibility default.
        /// </summary>
        private Visibility _controlVisibility;

        public OptionSwitch BrownOutReset
        {
            get
            {
                return _brownOutReset;
            }
            set
            {
                if (_brownOutReset == value)
                {
                    return;
                }
                _brownOutReset = value;
                RaisePropertyChanged(() => BrownOutReset);
            }
        }

        public Visibility ControlVisibility
        {
            get
            {
                return _controlVisibility;
            }
            set
            {
                if (_controlVisibility == value)
                {
                    return;
                }
                _controlVisibility = value;
                RaisePropertyChanged(() => ControlVisibility);
            }
        }
    }
}
