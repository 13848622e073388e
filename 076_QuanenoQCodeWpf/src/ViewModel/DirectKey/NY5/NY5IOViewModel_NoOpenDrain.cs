/*
 * Applies the same chain of option rules as the NY5 pin model, but without OPEN_DRAIN as an input
 * type. Direction sets the input-type and busy options. The input type's value sets the trigger,
 * current-type and initial options, and the current type's value sets the connect option. PULL_LOW
 * is the only input type that opens the current type and initial level, while outputs may still
 * pick OPEN_DRAIN as current type.
 */
using GalaSoft.MvvmLight;
using Quaneno.QCode.Core;

namespace Quaneno.QCode.Wpf.ViewModel.DirectKey.NY5
{
    class NY5IOViewModel_NoOpenDrain : IoDirectViewModel
    {
        public NY5IOViewModel_NoOpenDrain(IoPin pin) : base(pin)
        {
            // As in the NY5 model, a direction change reaches trigger, current type and initial
            // only through a change of InputType.Current.
            _direct.PropertyChanged += (sender, args) =>
            {
                if (args.PropertyName == "Current")
                {
                    SetInputType();
                    SetBusy();
                }
            };

            _inputType.PropertyChanged += (sender, args) =>
            {
                if (args.PropertyName == "Current")
                {
                    SetTrigger();
                    SetCurrentType();
                    SetInitial();
                }
            };

            _currentType.PropertyChanged += (sender, args) =>
            {
                if (args.PropertyName == "Current")
                {
                    SetConnectType();
                }
            };

            SetDirect();
        }

        private void SetDirect()
        {
            _direct.Options = new[]
            {
                IOPinUsedType.GpioInput,
                IOPinUsedType.GpioOutput
            };
        }

        private void SetInputType()
        {
            // Inputs choose among PULL_HIGH, FLOAT and PULL_LOW. Outputs have no input type.
            _inputType.Options = _direct.Current == IOPinUsedType.GpioInput
                ? new[] {IOArgumentType.PULL_HIGH, IOArgumentType.FLOAT, IOArgumentType.PULL_LOW}
                : null;
        }

        private void SetTrigger()
        {
            if (_direct.Current == IOPinUsedType.GpioInput)
            {
                // FLOAT allows both edges, while PULL_HIGH and PULL_LOW allow only NEGATIVE.
                if (_inputType.Current == IOArgumentType.FLOAT)
                    _trigger.Options = new[] {IOArgumentType.NEGATIVE, IOArgumentType.POSITIVE};
                else
                    _trigger.Options = new[] {IOArgumentType.NEGATIVE};
            }
            else
            {
                _trigger.Options = null;
            }
        }

        private void SetCurrentType()
        {
            if (_direct.Current == IOPinUsedType.GpioOutput)
            {
                _currentType.Options = new[] {IOArgumentType.CMOS, IOArgumentType.OPEN_DRAIN};
            }
            else
            {
                // Among inputs, only PULL_LOW offers CMOS or OPEN_DRAIN. PULL_HIGH and FLOAT clear
                // the options.
                if (_inputType.Current == IOArgumentType.PULL_LOW)
                {
                    _currentType.Options = new[] {IOArgumentType.CMOS, IOArgumentType.OPEN_DRAIN};
                }
                else
                {
                    _currentType.Options = null;
                }
            }
        }

        private void SetConnectType()
        {
            // An OPEN_DRAIN current type, reached from an output or a PULL_LOW input, offers only
            // CONST_0 as its connect choice.
            if (_currentType.Current == IOArgumentType.OPEN_DRAIN)
            {
                _connectType.Options = new[] {IOArgumentType.CONST_0};
            }
            else
            {
                _connectType.Options = null;
            }
        }

        private void SetInitial()
        {
            if (_direct.Current == IOPinUsedType.GpioOutput)
            {
                _initial.Options = new[] {IOArgumentType.HIGH, IOArgumentType.LOW};
            }
            else
            {
                // Inputs get an initial level only with PULL_LOW. Outputs always get one.
                _initial.Options = _inputType.Current == IOArgumentType.PULL_LOW
                    ? new[] {IOArgumentType.HIGH, IOArgumentType.LOW}
                    : null;
            }
        }

        private void SetBusy()
        {
            // A busy level exists only for outputs.
            _busy.Options = _direct.Current == IOPinUsedType.GpioOutput
                ? new[] {IOArgumentType.HIGH, IOArgumentType.LOW}
                : null;
        }
    }
}
