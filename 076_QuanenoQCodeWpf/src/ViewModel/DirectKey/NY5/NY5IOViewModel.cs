/*
 * Holds the option rules for one NY5 pin as a chain of change handlers. Direction sets the
 * input-type and busy options. The input type's value sets the trigger, current-type and initial
 * options, and the current type's value sets the connect option. Only the direction options exist
 * after construction; the rest appear as values are chosen. A null Options marks a setting that
 * does not apply.
 */
using GalaSoft.MvvmLight;
using Quaneno.QCode.Core;

namespace Quaneno.QCode.Wpf.ViewModel.DirectKey.NY5
{
    class NY5IOViewModel : IoDirectViewModel
    {
        public NY5IOViewModel(IoPin pin) : base(pin)
        {
            // Direction alone does not refresh trigger, current type or initial. These follow only
            // when InputType.Current raises a change.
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

            // The other cells start with no options until a direction is chosen.
            SetDirect();
        }

        private void SetDirect()
        {
            _direct.Options = new[] {
                IOPinUsedType.GpioInput,
                IOPinUsedType.GpioOutput
            };
        }

        private void SetInputType()
        {
            // Inputs choose among four input types, OPEN_DRAIN included. Outputs have none.
            _inputType.Options = _direct.Current == IOPinUsedType.GpioInput
                ? new[] { IOArgumentType.PULL_HIGH, IOArgumentType.FLOAT, IOArgumentType.PULL_LOW, IOArgumentType.OPEN_DRAIN}
                : null;
        }

        private void SetTrigger()
        {
            // An input with FLOAT allows both edges, and any other input type allows only
            // NEGATIVE. Outputs have no trigger.
            if (_direct.Current == IOPinUsedType.GpioInput)
                _trigger.Options = _inputType.Current == IOArgumentType.FLOAT
                    ? new[] {IOArgumentType.NEGATIVE, IOArgumentType.POSITIVE}
                : new[] { IOArgumentType.NEGATIVE };
            else
                _trigger.Options = null;
        }

        private void SetCurrentType()
        {
            // Outputs always choose between CMOS and OPEN_DRAIN. Inputs get that choice only when
            // the input type is OPEN_DRAIN or PULL_LOW.
            if (_direct.Current == IOPinUsedType.GpioOutput)
            {
                _currentType.Options = new[] { IOArgumentType.CMOS, IOArgumentType.OPEN_DRAIN };
            }
            else
            {
                _currentType.Options =
                    _inputType.Current == IOArgumentType.OPEN_DRAIN
                 || _inputType.Current == IOArgumentType.PULL_LOW
                     ? new[] {IOArgumentType.CMOS, IOArgumentType.OPEN_DRAIN}
                     : null;
            }
        }

        private void SetConnectType()
        {
            // Only OPEN_DRAIN offers a connect choice, CONST_0.
            _connectType.Options = _currentType.Current == IOArgumentType.OPEN_DRAIN
                ? new[] {IOArgumentType.CONST_0}
                : null;
        }

        private void SetInitial()
        {
            // An initial level applies to outputs and to inputs typed OPEN_DRAIN or PULL_LOW, the
            // same cases that open the current type.
            if (_direct.Current == IOPinUsedType.GpioOutput)
            {
                _initial.Options = new[] {IOArgumentType.HIGH, IOArgumentType.LOW};
            }
            else
            {
                _initial.Options = _inputType.Current == IOArgumentType.OPEN_DRAIN
                                || _inputType.Current == IOArgumentType.PULL_LOW
                    ? new[] {IOArgumentType.HIGH, IOArgumentType.LOW}
                    : null;
            }
        }

        private void SetBusy()
        {
            // A busy level exists only for outputs.
            _busy.Options = _direct.Current == IOPinUsedType.GpioOutput ? new[] { IOArgumentType.HIGH, IOArgumentType.LOW } : null;
        }
    }
}
