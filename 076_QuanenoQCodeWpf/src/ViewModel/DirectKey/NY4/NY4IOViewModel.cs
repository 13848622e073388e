/*
 * Holds the option rules for one NY4 pin. Direction offers input or output, a direction change
 * picks the input type, and the input type decides whether trigger edges can be chosen. Initial
 * and Busy always offer HIGH or LOW.
 */
using GalaSoft.MvvmLight;
using Quaneno.QCode.Core;

namespace Quaneno.QCode.Wpf.ViewModel.DirectKey.NY4
{
    class NY4IOViewModel : IoDirectViewModel
    {
        public NY4IOViewModel(IoPin pin) : base(pin)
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

            // Only options are set here. The input type and trigger options appear once a
            // direction value is assigned.
            SetDirect();
            SetInitial();
            SetBusy();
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
            if (_inputType.Options == null)
                _inputType.Options = new[] { IOArgumentType.PULL_HIGH, IOArgumentType.FLOAT };
            // Input pins default to PULL_HIGH and output pins to FLOAT. The input-type options are
            // created on first use only.
            _inputType.Current = _direct.Current == IOPinUsedType.GpioInput ? IOArgumentType.PULL_HIGH : IOArgumentType.FLOAT;
        }

        private void SetTrigger()
        {
            // Trigger edges are offered only for FLOAT. Because output direction sets FLOAT,
            // switching a pin to output also offers trigger edges, while PULL_HIGH clears them.
            if (_inputType.Current == IOArgumentType.FLOAT)
            {
                _trigger.Options = new[] {IOArgumentType.NEGATIVE, IOArgumentType.POSITIVE};
            }
            else
            {
                _trigger.Options = null;
            }
        }

        private void SetInitial()
        {
            _initial.Options = new[]
            {
                IOArgumentType.HIGH,
                IOArgumentType.LOW
            };
        }

        private void SetBusy()
        {
            _busy.Options = new[]
            {
                IOArgumentType.HIGH,
                IOArgumentType.LOW
            };
        }
    }
}
