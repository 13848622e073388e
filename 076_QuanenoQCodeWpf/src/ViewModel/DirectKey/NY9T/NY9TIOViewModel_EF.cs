/*
 * Per-pin view model for a NY9T pin that switches between GPIO and PWM modes. Change handlers on
 * mode, direction, output type, connect type and current type recompute the dependent option
 * lists, so a change cascades: a connect-type change refreshes the current type, whose change then
 * refreshes the current options. The connect and current-type choices also depend on the pin's
 * port and foot number and on the project's chip type.
 */
using GalaSoft.MvvmLight;
using Quaneno.Core;
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Project;


namespace Quaneno.QCode.Wpf.ViewModel.DirectKey.NY9T
{
    internal class NY9TIOViewModel_EF : IoDirectViewModel
    {

        public IProject CurrentProject { get; }
        /// <summary>
        /// Read on every use, so it always reflects the project's current chip rather than the chip
        /// present at construction.
        /// </summary>
        private ChipBody Chip { get { return CurrentProject.CurrentChip; } }

        public NY9TIOViewModel_EF(IProject project, IoPin pin) : base(pin)
        {
            CurrentProject = project;

            // A mode change refreshes the direction, input and output options; the initial and
            // busy options are refreshed by direction, output-type and connect-type changes.
            _mode.PropertyChanged += (sender, args) =>
            {
                if (args.PropertyName == "Current")
                {
                    SetDirect();
                    SetInputType();
                    SetOutputType();
                }
            };
            _direct.PropertyChanged += (sender, args) =>
            {
                if (args.PropertyName == "Current")
                {
                    SetInputType();
                    SetCurrentType();
                    SetInitial();
                    SetBusy();
                }
            };

            _outputType.PropertyChanged += (sender, args) =>
            {
                if (args.PropertyName == "Current")
                {
                    SetCurrentType();
                    SetInitial();
                    SetBusy();
                }
            };

            // A connect-type change recomputes the current types and initial options and presets
            // busy only if busy already has options: TGIA gives LOW, and anything else gives HIGH.
            _connectType.PropertyChanged += (sender, args) =>
            {
                if (args.PropertyName == "Current")
                {
                    SetCurrentType();
                    SetInitial();
                    SetBusyValue();
                }
            };

            // Because current-type changes follow connect-type changes, SetCurrent always sees the
            // connect type that produced them.
            _currentType.PropertyChanged += (sender, args) =>
            {
                if (args.PropertyName == "Current")
                {
                    SetCurrent();
                }
            };

            // Mode
            _mode.Options = new[] { IOPinUsedType.Gpio, IOPinUsedType.PWM };

            // Direct
            _direct.Options = new[] { IOPinUsedType.GpioOutput, IOPinUsedType.GpioInput };

            //connect set
            SetConnectType();
        }

        /// <summary>
        /// Current options exist only for connect type TGIA with current type SINK or VAPullDown;
        /// TGIA with VAPullUp, or TGIB with SINK, leaves the current setting with no options.
        /// </summary>
        private void SetCurrent()
        {
            if (_connectType.Current == IOArgumentType.TGIA)
            {
                switch (_currentType.Current)
                {
                    case IOArgumentType.SINK:
                    case IOArgumentType.VAPullDown:
                        _current.Options = new[]
                        {
                            IOArgumentType.TPWM100,
                            IOArgumentType.TPWM75,
                            IOArgumentType.TPWM50,
                            IOArgumentType.TPWM25
                        };
                        return;
                }
            }
            _current.Options = null;

        }

        /// <summary>
        /// In Gpio mode the initial level depends on direction: no options for an input, LOW or
        /// HIGH for an output. In any other mode, such as PWM, it is fixed by connect type: HIGH
        /// for TGIA and LOW otherwise.
        /// </summary>
        private void SetInitial()
        {
            if (_mode.Current == IOPinUsedType.Gpio)
            {
                if (_direct.Current == IOPinUsedType.GpioInput)
                {
                    _initial.Options = null;
                }
                else
                {
                    _initial.Options = new[] { IOArgumentType.LOW, IOArgumentType.HIGH };
                }
            }
            else
            {
                if (_connectType.Current == IOArgumentType.TGIA)
                {
                    _initial.Options = new[] { IOArgumentType.HIGH };
                }
                else
                {
                    _initial.Options = new[] { IOArgumentType.LOW };
                }
            }
        }

        /// <summary>
        /// The checks run in order, so TGIA always wins and offers three current types. Without
        /// TGIA, only port PJ pins on two chip types get pull-up or sink: feet 1 and 2 on NY9T31J4
        /// and foot 2 on NY9T31FFC. Every other pin gets no current-type options.
        /// </summary>
        private void SetCurrentType()
        {
            if(_connectType.Current == IOArgumentType.TGIA)
            {
                _currentType.Options = new[]
                      {
                            IOArgumentType.VAPullUp,
                            IOArgumentType.SINK,
                            IOArgumentType.VAPullDown
                        };
            }
            else if ( Chip.ChipType == MaskRomId.NY9T31J4 &&
                              Pin.Port == MicronPort.PJ &&
                              (Pin.Feet == 1 || Pin.Feet == 2))
            {
                _currentType.Options = new[]
                 {
                            IOArgumentType.VAPullUp,
                            IOArgumentType.SINK
                  };
            }
            else if (Chip.ChipType == MaskRomId.NY9T31FFC &&
                    Pin.Port == MicronPort.PJ &&
                    Pin.Feet == 2)
            {
                _currentType.Options = new[]
                 {
                            IOArgumentType.VAPullUp,
                            IOArgumentType.SINK
                  };
            }

            else
            {
                _currentType.Options = null;
            }

        }

        private void SetOutputType()
        {
            if(_mode.Current == IOPinUsedType.PWM)
            {
                _outputType.Options = null;
            }
            else
            {
                _outputType.Options = new[] { IOArgumentType.CMOS, IOArgumentType.OPEN_DRAIN };
            }

        }

        /// <summary>
        /// Connect type is offered only on ports PJ and PK, and it is set only once, in the
        /// constructor.
        /// </summary>
        private void SetConnectType()
        {
            if (Pin.Port == MicronPort.PJ || Pin.Port == MicronPort.PK)
            {
                _connectType.Options = new[] { IOArgumentType.TGIB, IOArgumentType.TGIA };
            }
            else
            {
                _connectType.Options = null;
            }
        }

        private void SetInputType()
        {
            if (_mode.Current == IOPinUsedType.PWM)
            {
                _inputType.Options = null;
            }
            else
            {
                _inputType.Options = new[] { IOArgumentType.Both, IOArgumentType.Rising, IOArgumentType.FALL };
                // Each call replaces the user's choice: an input gets FALL and an output gets
                // Rising.
                _inputType.Current = _direct.Current == IOPinUsedType.GpioInput ? IOArgumentType.FALL : IOArgumentType.Rising;
            }
        }

        private void SetDirect()
        {
            if (_mode.Current == IOPinUsedType.PWM)
            {
                // PWM forces output direction.
                _direct.Options = new[] { IOPinUsedType.GpioOutput };
            }
            else
            {
                _direct.Options = new[] { IOPinUsedType.GpioInput, IOPinUsedType.GpioOutput };
            }
        }


        private void SetBusy()
        {
            // Busy applies only to GPIO outputs, and when options are given SetBusyValue presets
            // the value from the connect type.
            if (_mode.Current == IOPinUsedType.Gpio && _direct.Current == IOPinUsedType.GpioOutput)
            {
                _busy.Options = new[] { IOArgumentType.LOW, IOArgumentType.HIGH };
                SetBusyValue();
            }
            else
            {
                _busy.Options = null;
            }
        }

        private void SetBusyValue()
        {
            // When busy has no options, as for inputs or PWM, a connect-type change leaves its
            // value untouched.
            if (_busy.Options == null)
            {
                return;
            }

            _busy.Current = _connectType.Current == IOArgumentType.TGIA ? IOArgumentType.LOW : IOArgumentType.HIGH;
        }


    }
}
