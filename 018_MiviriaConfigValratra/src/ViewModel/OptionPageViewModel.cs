/*
 * Holds the chip-wide options of an NY7 mask ROM as page values bound to the UI: supply voltage,
 * system clock, PWM current, pull-high resistor, push-pull volume, IR carrier frequency and IR
 * carrier level. Load translates each ROM setting into the page's own enum, falls back to a
 * default for any value it does not list, and records whether the chip supports PWM and push-pull.
 * Save translates back, throws ArgumentOutOfRangeException for an unlisted page value, and writes
 * a fixed default for PWM and push-pull when the chip lacks that function. Both methods cast the
 * model to NY7MaskRom, and Save writes into the ROM that Load last stored.
 */
using System;
using Quaneno.Core;
using Miviria.Config.Core;

namespace Miviria.Config.Valratra.ViewModel
{
    internal class OptionPageViewModel : PageViewModelBase
    {
        #region Fields
        /// <summary>
        /// The model from the last Load; Save writes into this same object.
        /// </summary>
        private IMicronMaskRom _rom;
        private VddVoltage _voltage;
        private Pwm _pwm;
        private Clock _clock;
        private Resistor _resistor;
        private Volume _volume;
        private IrFreq _irFreq;
        private IrCarrier _irCarrier;
        /// <summary>
        /// Set by Load from the ROM's hardware functions. When false, Save ignores the matching
        /// page value and writes a default instead.
        /// </summary>
        private bool _isSupportPwm;
        private bool _isSupportPushPull;
        #endregion// Fields

        #region Constructors
        public OptionPageViewModel(IMaskRom model)
        {
            Load(model);
        }

        #endregion// Constructors

        #region Properties
        /// <summary>
        /// Like the other option properties, this raises PropertyChanged only when the value
        /// actually changes.
        /// </summary>
        public VddVoltage Voltage
        {
            get { return _voltage; }
            set
            {
                if (_voltage != value)
                {
                    _voltage = value;
                    OnPropertyChanged("Voltage");
                }
            }
        }

        public Pwm Pwm
        {
            get { return _pwm; }
            set
            {
                if (_pwm != value)
                {
                    _pwm = value;
                    OnPropertyChanged("Pwm");
                }
            }
        }

        public Clock Clock
        {
            get { return _clock; }
            set
            {
                if (_clock != value)
                {
                    _clock = value;
                    OnPropertyChanged("Clock");
                }
            }
        }

        public Resistor Resistor
        {
            get { return _resistor; }
            set
            {
                if (_resistor != value)
                {
                    _resistor = value;
                    OnPropertyChanged("Resistor");
                }
            }
        }

        public Volume Volume
        {
            get { return _volume; }
            set
            {
                if (_volume != value)
                {
                    _volume = value;
                    OnPropertyChanged("Volume");
                }
            }
        }

        public IrFreq IrFreq
        {
            get { return _irFreq; }
            set
            {
                if (_irFreq != value)
                {
                    _irFreq = value;
                    OnPropertyChanged("IrFreq");
                }
            }
        }

        public IrCarrier IrCarrier
        {
            get { return _irCarrier; }
            set
            {
                if (_irCarrier != value)
                {
                    _irCarrier = value;
                    OnPropertyChanged("IrCarrier");
                }
            }
        }

        public bool IsSupportPwm
        {
            get { return _isSupportPwm; }
            set
            {
                if (_isSupportPwm != value)
                {
                    _isSupportPwm = value;
                    OnPropertyChanged("IsSupportPwm");
                }
            }
        }

        public bool IsSupportPushPull
        {
            get { return _isSupportPushPull; }
            set
            {
                if (_isSupportPushPull != value)
                {
                    _isSupportPushPull = value;
                    OnPropertyChanged("IsSupportPushPull");
                }
            }
        }

        #endregion// Properties

        #region Methods
        #endregion// Methods

        public override string DisplayName
        {
            get
            {
                return "2. Option";
            }
        }

        internal override bool IsValid()
        {
            return true;
        }

        public override void Load(IMaskRom model)
        {
            _rom = model as IMicronMaskRom;
            // The settings read below are accessed through NY7MaskRom rather than through the
            // IMicronMaskRom interface.
            var rom = _rom as NY7MaskRom;

            //#Voltage
            switch (rom.VDD)
            {
                // Only Vdd3_0v and Vdd5_0v are kept; any other supply value loads as Vdd3_0v.
                case VddVoltage.Vdd3_0v:
                    this.Voltage = VddVoltage.Vdd3_0v;
                    break;
                case VddVoltage.Vdd5_0v:
                    this.Voltage = VddVoltage.Vdd5_0v;
                    break;
                default:
                    this.Voltage = VddVoltage.Vdd3_0v;
                    break;
            }

            //#Clock
            switch (rom.SystemClock)
            {
                // Any clock other than C2M or C4M loads as C2M.
                case SystemClock.C2M:
                    Clock = Clock.C2M;
                    break;
                case SystemClock.C4M:
                    Clock = Clock.C4M;
                    break;
                default:
                    Clock = Clock.C2M;
                    break;
            } 

            //#PWM
            IsSupportPwm = _rom.Supports(HardwareFunction.Pwm);
            // PwmCurrent is read even when the chip has no PWM, and anything other than Ultra
            // loads as Normal.
            switch (rom.PwmCurrent)
            {
                case PwmCurrent.Ultra:
                    Pwm = Pwm.Ultra;
                    break;
                default:
                    Pwm = Pwm.Normal;
                    break;
            }

            //#Resistor
            switch (rom.PullHighR)
            {
                case PullHighR.Strong:
                    Resistor = Resistor.Strong;
                    break;
                case PullHighR.Weak:
                    Resistor = Resistor.Weak;
                    break;
                // Any unlisted resistor value loads as Weak.
                default:
                    Resistor = Resistor.Weak;
                    break;
            }

            //#Push-pull
            IsSupportPushPull = _rom.Supports(HardwareFunction.PushPull);
            // Gain is read whether or not push-pull is supported, and any unlisted gain loads as
            // V100.
            switch (rom.Gain)
            {
                case PushPullGain.V100:
                    Volume = Volume.V100;
                    break;
                case PushPullGain.V83:
                    Volume = Volume.V83;
                    break;
                case PushPullGain.V66:
                    Volume = Volume.V66;
                    break;
                case PushPullGain.V50:
                    Volume = Volume.V50;
                    break;
                default:
                    Volume = Volume.V100;
                    break;
            } 

            //#Ir
            switch (rom.IrFrequency)
            {
                // Seven carrier frequencies are recognised; any other value loads as F40_00.
                case Quaneno.Core.IrFreq.F37_04:
                    IrFreq = IrFreq.F37_04;
                    break;
                case Quaneno.Core.IrFreq.F38_46:
                    IrFreq = IrFreq.F38_46;
                    break;
                case Quaneno.Core.IrFreq.F40_00:
                    IrFreq = IrFreq.F40_00;
                    break;
                case Quaneno.Core.IrFreq.F41_67:
                    IrFreq = IrFreq.F41_67;
                    break;
                case Quaneno.Core.IrFreq.F43_48:
                    IrFreq = IrFreq.F43_48;
                    break;
                case Quaneno.Core.IrFreq.F45_46:
                    IrFreq = IrFreq.F45_46;
                    break;
                case Quaneno.Core.IrFreq.F55_56:
                    IrFreq = IrFreq.F55_56;
                    break;
                default:
                    IrFreq = IrFreq.F40_00;
                    break;
            }
            switch (rom.IrCarry)
            {
                // Any unlisted carrier level loads as Low.
                case IrCarry.Low:
                    IrCarrier = IrCarrier.Low;
                    break;
                case IrCarry.High:
                    IrCarrier = IrCarrier.High;
                    break;
                default:
                    IrCarrier = IrCarrier.Low;
                    break;
            }
        }

        public override void Save()
        {
            // Relies on the ROM stored by Load, so Load must have run. Voltage is copied directly
            // because page and ROM share the VddVoltage type, while the other settings are
            // translated case by case.
            var rom = _rom as NY7MaskRom;

            //#Voltage
            rom.VDD = this.Voltage;

            //#Clock
            switch (this.Clock)
            {
                case Clock.C2M:
                    rom.SystemClock = SystemClock.C2M;
                    break;
                case Clock.C4M:
                    rom.SystemClock = SystemClock.C4M;
                    break;
                default:
                    // A page value outside the listed cases stops Save with
                    // ArgumentOutOfRangeException, and any settings written before that point stay
                    // written.
                    throw new ArgumentOutOfRangeException();
            }

            //#PWM
            if (IsSupportPwm)
            {
                // The page value is used only when the chip supports PWM.
                switch (this.Pwm)
                {
                    case Pwm.Normal:
                        rom.PwmCurrent = PwmCurrent.Normal;
                        break;
                    case Pwm.Ultra:
                        rom.PwmCurrent = PwmCurrent.Ultra;
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
            else
            {
                // Without PWM support, the ROM always gets Normal, whatever the page shows.
                rom.PwmCurrent = PwmCurrent.Normal;
            }

            //#Resistor
            switch (this.Resistor)
            {
                case Resistor.Strong:
                    rom.PullHighR = PullHighR.Strong;
                    break;
                case Resistor.Weak:
                    rom.PullHighR = PullHighR.Weak;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            //#Push-pull
            if (IsSupportPushPull)
            {
                switch (this.Volume)
                {
                    case Volume.V50:
                        rom.Gain = PushPullGain.V50;
                        break;
                    case Volume.V66:
                        rom.Gain = PushPullGain.V66;
                        break;
                    case Volume.V83:
                        rom.Gain = PushPullGain.V83;
                        break;
                    case Volume.V100:
                        rom.Gain = PushPullGain.V100;
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
            else
            {
                // Without push-pull support, the gain is reset to V100.
                rom.Gain = PushPullGain.V100;
            }
            
            //#Ir
            switch (this.IrFreq)
            {
                // An unlisted IR frequency was loaded as F40_00 and is saved back as F40_00, so
                // Load followed by Save can change the ROM without any edit.
                case IrFreq.F37_04:
                    rom.IrFrequency = Quaneno.Core.IrFreq.F37_04;
                    break;
                case IrFreq.F38_46:
                    rom.IrFrequency = Quaneno.Core.IrFreq.F38_46;
                    break;
                case IrFreq.F40_00:
                    rom.IrFrequency = Quaneno.Core.IrFreq.F40_00;
                    break;
                case IrFreq.F41_67:
                    rom.IrFrequency = Quaneno.Core.IrFreq.F41_67;
                    break;
                case IrFreq.F43_48:
                    rom.IrFrequency = Quaneno.Core.IrFreq.F43_48;
                    break;
                case IrFreq.F45_46:
                    rom.IrFrequency = Quaneno.Core.IrFreq.F45_46;
                    break;
                case IrFreq.F55_56:
                    rom.IrFrequency = Quaneno.Core.IrFreq.F55_56;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
            switch (this.IrCarrier)
            {
                case IrCarrier.Low:
                    rom.IrCarry = IrCarry.Low;
                    break;
                case IrCarrier.High:
                    rom.IrCarry = IrCarry.High;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Nothing needs undoing here, since page values reach the ROM only through Save.
        /// </summary>
        public override void Close()
        {

        }
    }
}
