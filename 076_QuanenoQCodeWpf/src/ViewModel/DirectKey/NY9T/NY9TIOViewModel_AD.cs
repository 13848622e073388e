/*
 * Per-pin view model for a NY9T pin that can act as either a touch pin or a GPIO pin. The
 * constructor offers those two modes and both directions, and change handlers keep the other
 * settings' option lists in step with Mode and Direct. A mode change refreshes the direction,
 * input, output and current-type options, and a direction change refreshes the input-type, initial
 * and busy options. In Touch mode the direction is limited to input, and the input, output and
 * current-type lists are cleared.
 */
using GalaSoft.MvvmLight;
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Project;

namespace Quaneno.QCode.Wpf.ViewModel.DirectKey.NY9T
{
    internal class NY9TIOViewModel_AD : IoDirectViewModel
    {

        public NY9TIOViewModel_AD(IoPin pin) : base(pin)
        {
            // Only changes to Current matter; notifications for any other property name are
            // ignored.
            _mode.PropertyChanged += (sender, args) =>
            {
                if (args.PropertyName == "Current")
                {
                    SetDirect();
                    SetInputType();
                    SetOutputType();
                    SetCurrentType();

                }
            };
            _direct.PropertyChanged += (sender, args) =>
            {
                if (args.PropertyName == "Current")
                {
                    SetInputType();
                    SetInitial();
                    SetBusy();
                }
            };

            // Mode
            _mode.Options = new[] { IOPinUsedType.Gpio, IOPinUsedType.Touch };
            // No handler has run at this point, so the input, output, current-type, initial and
            // busy cells keep whatever options the base class gave them until Mode or Direct is
            // first set.
            _direct.Options = new[] { IOPinUsedType.GpioOutput, IOPinUsedType.GpioInput };


            // 以下は、modeによるので、決定しない
            _connectType.Options = null;
        }

        private void SetDirect()
        {
            if (_mode.Current == IOPinUsedType.Touch)
            {
                // A touch pin can only be an input.
                _direct.Options = new[] { IOPinUsedType.GpioInput };
            }
            else
            {
                _direct.Options = new[] { IOPinUsedType.GpioOutput, IOPinUsedType.GpioInput };
            }

        }
        private void SetInputType()
        {
            if (_mode.Current == IOPinUsedType.Touch)
            {
                // Touch mode has no edge setting, so the input type gets no options.
                _inputType.Options = null;
            }
            else
            {
                _inputType.Options = new[] { IOArgumentType.Both, IOArgumentType.Rising, IOArgumentType.FALL };
                // Current is set every time mode or direction changes, so a user's earlier
                // input-type choice is replaced. FALL, the value an input gets, is among the
                // options.
                _inputType.Current = _direct.Current == IOPinUsedType.GpioInput ? IOArgumentType.FALL : IOArgumentType.Rising;
            }
        }

        private void SetOutputType()
        {
            if(_mode.Current == IOPinUsedType.Touch)
            {
                _outputType.Options = null;
            }
            else
            {
                // Output and current-type options do not depend on direction here, only on whether
                // the pin is in GPIO mode.
                _outputType.Options = new[] { IOArgumentType.CMOS, IOArgumentType.OPEN_DRAIN };
            }
        }

        private void SetCurrentType()
        {
            if(_mode.Current == IOPinUsedType.Touch)
            {
                _currentType.Options = null;
            }
            else
            {
                // In GPIO mode the only current type offered is VAPullUp.
                _currentType.Options = new[] { IOArgumentType.VAPullUp};
            }
        }

        private void SetInitial()
        {
            // Initial and busy levels apply only to outputs, so an input pin offers no choice for
            // either.
            if (_direct.Current == IOPinUsedType.GpioInput)
            {
                _initial.Options = null;
            }
            else
            {
                _initial.Options = new[] { IOArgumentType.LOW, IOArgumentType.HIGH };
            }
        }

        private void SetBusy()
        {
            if (_direct.Current == IOPinUsedType.GpioInput)
            {
                _busy.Options = null;
            }
            else
            {
                _busy.Options = new[] { IOArgumentType.LOW, IOArgumentType.HIGH };
            }
        }
    }
}
