/*
 * Edits the per-pin configuration of a microcontroller mask ROM. Load turns each pin into a row
 * that holds a function and an option group for that function, and Save writes the rows back into
 * the pins. A row's option group is replaced whenever its Function changes, so the options shown
 * always match the chosen function: input/output, reset or IR transmit. The pin stores its sink as
 * two switches, LargeSink and ConstantSink; GetSink folds them into one value and SetSink splits
 * it again. Save depends on _ios holding one row per pin, in pin order, as Load built it.
 */
using System;
using Quaneno.Core;
using System.Collections.ObjectModel;
using System.Windows.Media;
using System.Collections.Generic;
using Miviria.Config.Core;

namespace Miviria.Config.Valratra.ViewModel
{
    internal class IoPageViewModel : PageViewModelBase
    {
        #region Fields
        private IMicronMaskRom _rom;
        private ObservableCollection<IoViewModel> _ios = new ObservableCollection<IoViewModel>();
        #endregion// Fields

        #region Constructors
        public IoPageViewModel(IMaskRom model)
        {
            Load(model);
        }
        #endregion// Constructors
        #region Methods
        public override void Close()
        {

        }
        public override void Load(IMaskRom model)
        {
            _rom = model as IMicronMaskRom;
            // Clearing first lets Load run again without duplicating rows.
            _ios.Clear();
            foreach (NY7MicronPin pin in _rom.Pins)
            {
                IoViewModel vm;
                // The row subclass follows the pin's supported functions, while Function below
                // follows the pin's current type. The two can differ, and only Function decides
                // which option group the row holds.
                if (pin.Supports(MicronPinFunction.PortIn))
                {
                    vm = new ResetViewModel();

                }
                else if (pin.Supports(MicronPinFunction.PortInOut))
                {
                    vm = new IrViewModel();

                }
                else
                {
                    vm = new NormalIoViewModel();
                }

                vm.Name = pin.ToString();
                // Setting Function may replace Options, so the option group is read after this
                // line and not before.
                vm.Function = GetFunction(pin.Type);

                // At most one of these casts succeeds, and it gives the group whose settings are
                // copied from the pin.
                var opt = vm.Options as NormalOptionGroup;
                var opt1 = vm.Options as ResetOptionGroup;
                var opt2 = vm.Options as IrOptionGroup;
                if (opt != null)
                {
                    opt.Sink = GetSink(pin);
                    opt.PullHigh = pin.PullHigh == OptionSwitch.On;
                    opt.RegisterPH = pin.RegisterPH == OptionSwitch.On;
                }
                else if (opt1 != null)
                {
                    opt1.PullHigh = pin.PullHigh == OptionSwitch.On;
                }
                else if (opt2 != null)
                {
                    opt2.Sink = GetSink(pin);
                }

                _ios.Add(vm);
            }
        }

        /// <summary>
        /// IR pins become IrTx, input-only pins become Reset, and every other pin type becomes
        /// InputOutput.
        /// </summary>
        private Function GetFunction(MicronPinType type)
        {
            switch (type)
            {
                case MicronPinType.Ir:
                    return Function.IrTx;
                case MicronPinType.PortIn:
                    return Function.Reset;
                default:
                    return Function.InputOutput;
            }
        }

        /// <summary>
        /// One switch on and the other off selects that sink. Both on or both off yields Normal, so
        /// ConstantSink On with LargeSink On reads back as Normal.
        /// </summary>
        private Sink GetSink(NY7MicronPin pin)
        {
            if (pin.ConstantSink != OptionSwitch.On && pin.LargeSink == OptionSwitch.On)
            {
                return Sink.Large;
            }
            if (pin.ConstantSink == OptionSwitch.On && pin.LargeSink != OptionSwitch.On)
            {
                return Sink.Constant;
            }

            return Sink.Normal;
        }

        public override void Save()
        {
            // Row i is paired with pin i, so the rows must stay in the order Load created them.
            for (int i = 0; i < _rom.Pins.Count; i++)
            {
                NY7MicronPin pin = _rom.Pins[i] as NY7MicronPin;
                IoViewModel model = _ios[i];
                // Each function writes the pin type and only the settings its own option group
                // holds. A pin saved as Reset keeps its sink switches and RegisterPH unchanged.
                switch (model.Function)
                {
                    case Function.InputOutput:
                        pin.Type = MicronPinType.PortInOut;
                        NormalOptionGroup inOutOpt = model.Options as NormalOptionGroup;
                        SetSink(pin, inOutOpt.Sink);

                        pin.PullHigh = inOutOpt.PullHigh ? OptionSwitch.On : OptionSwitch.Off;
                        pin.RegisterPH = inOutOpt.RegisterPH ? OptionSwitch.On : OptionSwitch.Off;
                        break;
                    case Function.Reset:
                        pin.Type = MicronPinType.PortIn;
                        ResetOptionGroup resetOpt = model.Options as ResetOptionGroup;

                        pin.PullHigh = resetOpt.PullHigh ? OptionSwitch.On : OptionSwitch.Off;
                        break;
                    case Function.IrTx:
                        pin.Type = MicronPinType.Ir;
                        IrOptionGroup irOpt = model.Options as IrOptionGroup;
                        SetSink(pin, irOpt.Sink);
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        /// <summary>
        /// Both switches are written, so at most one ends up on, and Normal turns both off.
        /// </summary>
        private void SetSink(NY7MicronPin pin, Sink sink)
        {
            pin.LargeSink = sink == Sink.Large ? OptionSwitch.On : OptionSwitch.Off;
            pin.ConstantSink = sink == Sink.Constant ? OptionSwitch.On : OptionSwitch.Off;
        }
        #endregion// Methods

        #region Properties
        public System.Collections.IEnumerable Ios
        {
            get { return _ios; }
        }
        #endregion// Properties

        public override string DisplayName
        {
            get 
            {
                return "3. I/O";
            }
        }

        internal override bool IsValid()
        {
            return true;
        }
    }

    /// <summary>
    /// Display row for one pin. Its Function setter swaps Options for a fresh group and raises
    /// changes for Options, Function and BgBrush.
    /// </summary>
    internal class IoViewModel : ViewModelBase
    {
        /// <summary>
        /// Indexed by the numeric value of Function, so every Function value used must be 0, 1 or
        /// 2.
        /// </summary>
        private static readonly Brush[] BrushArray = new Brush[]
        {
            Brushes.CornflowerBlue, Brushes.SpringGreen, Brushes.Tomato
        };

        #region Fields
        protected Function _function;
        /// <summary>
        /// A row starts with a normal option group, which is replaced only when Function is set to
        /// a value different from the current one.
        /// </summary>
        private OptionGroup _options = new NormalOptionGroup();
        #endregion// Fields

        #region Constructors
        #endregion// Constructors

        #region Methods
        #endregion// Methods

        #region Properties
        public string Name { get; set; }
        public Function Function 
        {
            get
            {
                return _function;
            }
            set
            {
                if (_function != value)
                {
                    // A fresh group starts with default settings, so values chosen in the old
                    // group are lost when the function changes.
                    switch (value)
                    {
                        case Function.InputOutput:
                            _options = new NormalOptionGroup();
                            break;
                        case Function.Reset:
                            _options = new ResetOptionGroup();
                            break;
                        case Function.IrTx:
                            _options = new IrOptionGroup();
                            break;
                        default:
                            throw new ArgumentOutOfRangeException();
                    }
                    _function = value;
                    OnPropertyChanged("Options");
                    OnPropertyChanged("Function");
                    // BgBrush is computed from _function, so it is announced only after the field
                    // is updated.
                    OnPropertyChanged("BgBrush");
                }
            }
        }

        public OptionGroup Options 
        {
            get
            {
                return _options;
            }
        }

        public Brush BgBrush
        {
            get
            {
                return BrushArray[(int)_function];
            }
        }
        #endregion// Properties
    }

    internal class IrViewModel : IoViewModel
    {
    }

    internal class ResetViewModel : IoViewModel
    {
    }

    internal class NormalIoViewModel : IoViewModel
    {
    }

    /// <summary>
    /// Base for the per-function option sets. Each concrete group carries only the settings its
    /// function uses.
    /// </summary>
    internal class OptionGroup : ViewModelBase
    {
    }

    /// <summary>
    /// Options for an input/output pin: pull-high, register pull-high and sink. Each setter raises
    /// a change only when the value differs.
    /// </summary>
    internal class NormalOptionGroup : OptionGroup
    {
        private bool _pullHigh;
        private bool _registerPH;
        private Sink _sink;

        public bool PullHigh
        {
            get { return _pullHigh; }
            set
            {
                if (_pullHigh != value)
                {
                    _pullHigh = value;
                    OnPropertyChanged("PullHigh");
                }
            }
        }
        public bool RegisterPH
        {
            get { return _registerPH; }
            set
            {
                if (_registerPH != value)
                {
                    _registerPH = value;
                    OnPropertyChanged("RegisterPH");
                }
            }
        }

        public Sink Sink
        {
            get { return _sink; }
            set
            {
                if (_sink != value)
                {
                    _sink = value;
                    OnPropertyChanged("Sink");
                }
            }
        }
    }

    /// <summary>
    /// Options for a reset pin: pull-high only.
    /// </summary>
    internal class ResetOptionGroup : OptionGroup
    {
        private bool _pullHigh;

        public bool PullHigh
        {
            get { return _pullHigh; }
            set
            {
                if (_pullHigh != value)
                {
                    _pullHigh = value;
                    OnPropertyChanged("PullHigh");
                }
            }
        }
    }

    /// <summary>
    /// Options for an IR transmit pin: sink only.
    /// </summary>
    internal class IrOptionGroup : OptionGroup
    {
        private Sink _sink;

        public Sink Sink
        {
            get { return _sink; }
            set
            {
                if (_sink != value)
                {
                    _sink = value;
                    OnPropertyChanged("Sink");
                }
            }
        }
    }
}
