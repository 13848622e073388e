/*
 * Per-pin view model for a VALRATRA pin. The constructor fills fixed option lists for direction,
 * current type, initial level and busy level, while the input-type, trigger and connect options
 * come from handlers. Input-type options appear on the first direction change, trigger options on
 * each input-type change, and connect options on each current-type change, so these lists stay
 * unset until their source value is first set.
 */
using GalaSoft.MvvmLight;
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Project;

namespace Quaneno.QCode.Wpf.ViewModel.DirectKey.VALRATRA
{
    /// <summary>
    /// VALRATRA pin: direction changes reset the input type, input type limits the trigger, and current
    /// type controls connect.
    /// </summary>
    internal class NY7IOViewModel : IoDirectViewModel
    {
        public NY7IOViewModel(IoPin pin) : base(pin)
        {
            _direct.PropertyChanged += (sender, args) =>
            {
                if (args.PropertyName == "Current")
                {
                    SetInputType();
                }
            };
            _inputType.PropertyChanged += (sender, args) =>
            {
                if (args.PropertyName == "Current")
                {
                    SetTrigger();
                }
            };
            //推奨なしの電流設定の場合、connectモードを変える
            _currentType.PropertyChanged += (sender, args) =>
            {
                if (args.PropertyName == "Current")
                {
                    SetConnectType();
                }
            };

            // The handlers are attached before these calls, and the calls themselves only assign
            // option lists.
            SetDirect();
            SetCurrentType();
            SetInitial();
            SetBusy();
        }


        private void SetDirect()
        {
            _direct.Options = new[] { IOPinUsedType.GpioInput, IOPinUsedType.GpioOutput };
        }

        private void SetInputType()
        {
            // The input-type options are created once, on the first direction change; later
            // changes only reset Current, with FALL for an input and Rising for an output.
            if (_inputType.Options == null)
            {
                // VALRATRA
                _inputType.Options = new[] { IOArgumentType.FALL, IOArgumentType.Rising, IOArgumentType.Change };
            }
            _inputType.Current = _direct.Current == IOPinUsedType.GpioInput ? IOArgumentType.FALL : IOArgumentType.Rising;
        }

        private void SetCurrentType()
        {
            // Sink is offered only on pins marked ConstSink.
            if (this.Pin.ConstSink)
            {
                _currentType.Options = new[] { IOArgumentType.VAPullUp, IOArgumentType.VAPullDown, IOArgumentType.SINK };
            }
            else
            {
                _currentType.Options = new[] { IOArgumentType.VAPullUp, IOArgumentType.VAPullDown };
            }
        }

        private void SetConnectType()
        {
            // Pull-up needs no connect setting; pull-down or sink offer TGIA as the only choice.
            if (_currentType.Current == IOArgumentType.VAPullUp)
            {
                _connectType.Options = null;
            }
            else
            {
                _connectType.Options = new[] { IOArgumentType.TGIA };
            }
        }

        private void SetTrigger()
        {
            // The Change input type allows only a LOW trigger, while the FALL and Rising types
            // allow LOW or HIGH.
            if (_inputType.Current == IOArgumentType.Change)
            {
                _trigger.Options = new[] { IOArgumentType.LOW };
            }
            else
            {
                _trigger.Options = new[] { IOArgumentType.LOW, IOArgumentType.HIGH };
            }
        }

        private void SetInitial()
        {
            // Initial and busy levels are always LOW or HIGH, whatever the direction.
            _initial.Options = new[] { IOArgumentType.LOW, IOArgumentType.HIGH };
        }

        private void SetBusy()
        {
            _busy.Options = new[] { IOArgumentType.LOW, IOArgumentType.HIGH };
        }

    }
}
