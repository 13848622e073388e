/*
 * Models one NX1 pin in the direct-key window: the constructor wires the pin's cells together and
 * then fills their option lists. A direction change resets the input type, and Busy and Initial
 * are held at opposite levels. A current-type change refreshes the connect and current options and
 * copies the value to every pin of its CurrentTypeGroup. The current-type options depend on
 * whether the pin is a constant-sink pin and, on NY4C, whether it is PB4.
 */
using Quaneno.Core;
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Project;
using GalaSoft.MvvmLight;

namespace Quaneno.QCode.Wpf.ViewModel.DirectKey.NX1
{
    class NX1PinViewModel : IoDirectViewModel
    {
        public NX1PinViewModel(IProject project, IoPin pin) : base(pin)
        {
            CurrentProject = project;
            _direct.PropertyChanged += (sender, args) =>
            {
                if (args.PropertyName == "Current")
                {
                    SetInputType();
                }
            };

            _busy.PropertyChanged += (sender, args) =>
            {
                if(args.PropertyName == "Current")
                {
                    // Busy and Initial mirror each other: Busy HIGH forces Initial LOW, and the
                    // reverse. The guard skips this while Initial has no options.
                    if(_initial.Options?.Length > 0)
                    {
                        _initial.Current = _busy.Current == IOArgumentType.HIGH ? IOArgumentType.LOW : IOArgumentType.HIGH;
                    }
                }
            };

            _initial.PropertyChanged += (sender, args) =>
            {
                if( args.PropertyName == "Current")
                {
                    if(_initial.Options?.Length > 0)
                    {
                        // The matching direction: a new Initial value pushes the opposite level
                        // into Busy.
                        _busy.Current = _initial.Current == IOArgumentType.HIGH ? IOArgumentType.LOW : IOArgumentType.HIGH;
                    }
                }
            };

            _currentType.PropertyChanged += (sender, args) =>
            {
                if( args.PropertyName == "Current")
                {
                    SetConnect();
                    SetCurrent();
                    // Group is null unless the window's SetGroup placed this pin in a block.
                    // Otherwise the value is pushed to every pin of the block, this one included.
                    Group?.SetCurrentType(CurrentType.Current);
                }
            };

            SetDirect();
            SetTrigger();
            SetCurrentType();
            SetInitial();
            SetBusy();
        }

        public IProject CurrentProject { get; }

        /// <summary>
        /// 微控制器
        /// </summary>
        private ChipBody Chip => CurrentProject.CurrentChip;

        private void SetDirect()
        {
            _direct.Options = new[] {
                IOPinUsedType.GpioInput,
                IOPinUsedType.GpioOutput
            };
        }

        /// <summary>
        /// The options are created once. The value then follows the direction, PULL_HIGH for input
        /// and FLOAT for output, replacing any earlier choice.
        /// </summary>
        private void SetInputType()
        {
            if (_inputType.Options == null)
                _inputType.Options = new[] { IOArgumentType.PULL_HIGH, IOArgumentType.FLOAT };
            _inputType.Current = _direct.Current == IOPinUsedType.GpioInput 
                ? IOArgumentType.PULL_HIGH
                : IOArgumentType.FLOAT;
        }

        private void SetConnect()
        {
            // Only CMOS offers a connect choice, CONST_1. Any other current type clears the
            // options.
            _connectType.Options = _currentType.Current == IOArgumentType.CMOS ? new[] { IOArgumentType.CONST_1 } : null;
        }

        private void SetCurrentType()
        {
            // Constant-sink pins may also drive LED8. Otherwise NY4C's PB4 is limited to NORMAL,
            // and every other pin gets NORMAL or CMOS.
            if (Pin.ConstSink)
            {
                _currentType.Options = new[]
                {
                    IOArgumentType.NORMAL,
                    IOArgumentType.CMOS,
                    IOArgumentType.LED8
                };
            }
            else
            {
                if(Chip.ChipType == MaskRomId.NY4C
                    && Pin.Port == MicronPort.PB
                    && Pin.Feet == 4)
                {
                    _currentType.Options = new[] { IOArgumentType.NORMAL };
                }else
                {
                    _currentType.Options = new[]
                    {
                        IOArgumentType.NORMAL,
                        IOArgumentType.CMOS
                    };
                 }

            }
        }

        private void SetCurrent()
        {
            // The drive-strength choices I_16 and I_32 exist only for LED8.
            _current.Options = _currentType.Current == IOArgumentType.LED8
                ? new[] { IOArgumentType.I_16, IOArgumentType.I_32 }
                : null;
        }

        private void SetTrigger()
        {
            _trigger.Options = new[] {IOArgumentType.NEGATIVE, IOArgumentType.POSITIVE};
        }

        private void SetInitial()
        {
            // Initial lists LOW first, while Busy lists HIGH first.
            _initial.Options = new[]
            {
                IOArgumentType.LOW,
                IOArgumentType.HIGH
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

        public CurrentTypeGroup Group { get; set; }
    }
}
