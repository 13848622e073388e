/*
 * View model for the IR current setting and its enable flag. The IrCurrent setter stores a changed
 * value, raises PropertyChanged and then calls IrCurrentChangedAction if one is set. IsEnable only
 * notifies.
 */
using System;
using Quaneno.Core;
using GalaSoft.MvvmLight;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel.UserControls
{
    public class IrCurrentViewModel : ViewModelBase
    {
        private PwmCurrent _irCurrent;
        private bool _isEnable;

        public PwmCurrent IrCurrent
        {
            get { return _irCurrent; }
            set
            {
                if (_irCurrent == value)
                {
                    return;
                }
                _irCurrent = value;
                RaisePropertyChanged(() => IrCurrent);
                // Skipped when no action is assigned, and never reached for an unchanged value.
                IrCurrentChangedAction?.Invoke();
            }
        }

        public bool IsEnable
        {
            get { return _isEnable; }
            set
            {
                if (_isEnable == value)
                {
                    return;
                }
                _isEnable = value;
                RaisePropertyChanged(() => IsEnable);
            }
        }

        public System.Action IrCurrentChangedAction { get; set; }
    }
}
