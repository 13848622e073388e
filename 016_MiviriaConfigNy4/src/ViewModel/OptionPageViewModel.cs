/*
 * Holds the supply voltage, PWM current, IR frequency and IR carrier choices for the wizard's
 * option page. Load reads them from an NY4MaskRom and falls back to defaults for values it doesn't
 * list. Save writes them back and throws for values it doesn't list. Save also reads the I/O
 * page's pending pin functions through IoPageViewModel.CurrentFunction. If an IR-capable pin is
 * set to plain input/output, it then overrides the IR settings it just wrote.
 */
using System;
using Miviria.Config.Core;
using Quaneno.Core;

namespace Miviria.Config.Ny4.ViewModel
{
    /// <summary>
    /// Edits supply voltage, PWM current and IR carrier; Load and Save map between page and
    /// Quaneno.Core enums.
    /// </summary>
    class OptionPageViewModel : PageViewModelBase
    {
        /// <summary>
        /// Kept from Load; Save casts it to NY4MaskRom and writes into that same object.
        /// </summary>
        private IMicronMaskRom _rom;

        public OptionPageViewModel(IMaskRom model)
        {
            Load(model);
        }

        /// <summary>
        /// Each property here raises a change only when the value differs, so reloading equal
        /// values sends no notifications.
        /// </summary>
        private Voltage _voltage;
        public Voltage Voltage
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

        /// <summary>
        /// Records whether the chip has the LargePwm function. Load and Save use it to force the
        /// PWM current to Low when the chip lacks that function.
        /// </summary>
        private bool _supportPwmCurrent;

        public bool SupportPwmCurrent
        {
            get { return _supportPwmCurrent; }
            set
            {
                if (_supportPwmCurrent != value)
                {
                    _supportPwmCurrent = value;
                    OnPropertyChanged("SupportPwmCurrent");
                }
            }
        }

        private PwmCurrent _pwmCurrent;
        public PwmCurrent PwmCurrent
        {
            get { return _pwmCurrent; }
            set
            {
                if (_pwmCurrent != value)
                {
                    _pwmCurrent = value;
                    OnPropertyChanged("PwmCurrent");
                }
            }
        }

        private IrFreq _irFreq;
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

        private IrCarrier _irCarrier;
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

        public override string DisplayName
        {
            get { return "2. Option"; }
        }

        internal override bool IsValid()
        {
            return true;
        }

        public override void Load(IMaskRom model)
        {
            _rom = model as IMicronMaskRom;
            var ny4Rom = _rom as NY4MaskRom;
            // A ROM that is not an NY4MaskRom leaves every property at its previous value.
            if (ny4Rom == null) return;
            // Any Vdd other than LowVdd or HighVdd shows as V3_0.
            switch (ny4Rom.Vdd)
            {
                case VddVoltage.LowVdd:
                    Voltage = Voltage.V3_0;
                    break;
                case VddVoltage.HighVdd:
                    Voltage = Voltage.V4_5;
                    break;
                default:
                    Voltage = Voltage.V3_0;
                    break;
            }

            // This must be set before the ROM's PwmCurrent is read. Without LargePwm support, the
            // ROM value is ignored and the page shows Low. With support, any value other than High
            // also shows as Low.
            SupportPwmCurrent = ny4Rom.Supports(HardwareFunction.LargePwm);
            if (SupportPwmCurrent)
            {
                switch (ny4Rom.PwmCurrent)
                {
                    case PwmCurrent.High:
                        PwmCurrent = PwmCurrent.High;
                        break;
                    default:
                        PwmCurrent = PwmCurrent.Low;
                        break;
                }
            }
            else
            {
                PwmCurrent = PwmCurrent.Low;
            }

            // Seven frequencies map one to one, and any other ROM value shows as F40_00.
            switch (ny4Rom.IrFreq)
            {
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

            // IrCarry values other than Low and High show as Low.
            switch (ny4Rom.IrCarry)
            {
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
            // This is the same ROM object Load stored, so Save changes it in place.
            var rom = _rom as NY4MaskRom;
            // Load falls back to a default for unlisted values, but each switch here throws
            // ArgumentOutOfRangeException instead.
            switch (Voltage)
            {
                case Voltage.V3_0:
                    rom.Vdd = VddVoltage.LowVdd;
                    break;
                case Voltage.V4_5:
                    rom.Vdd = VddVoltage.HighVdd;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
            // A chip without LargePwm always gets Low, whatever the page holds.
            rom.PwmCurrent = SupportPwmCurrent ? PwmCurrent : PwmCurrent.Low;

            switch (IrFreq)
            {
                case IrFreq.F37_04:
                    rom.IrFreq = Quaneno.Core.IrFreq.F37_04;
                    break;
                case IrFreq.F38_46:
                    rom.IrFreq = Quaneno.Core.IrFreq.F38_46;
                    break;
                case IrFreq.F40_00:
                    rom.IrFreq = Quaneno.Core.IrFreq.F40_00;
                    break;
                case IrFreq.F41_67:
                    rom.IrFreq = Quaneno.Core.IrFreq.F41_67;
                    break;
                case IrFreq.F43_48:
                    rom.IrFreq = Quaneno.Core.IrFreq.F43_48;
                    break;
                case IrFreq.F45_46:
                    rom.IrFreq = Quaneno.Core.IrFreq.F45_46;
                    break;
                case IrFreq.F55_56:
                    rom.IrFreq = Quaneno.Core.IrFreq.F55_56;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
            switch (IrCarrier)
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

            // This reads pin types as the I/O page holds them: the wizard saves the option page
            // before the I/O page, so the ROM may still hold the types from before this session.
            foreach (NY4MicronPin pin in rom.Pins)
            {
                // Only pins that support IR_Transmit are checked, each by its index in the ROM's
                // pin list, which matches the I/O page's row order. The first such pin set to
                // InputOutput forces IrCarry to Low and IrFreq to F38_46 over the page's own
                // choice, and the loop stops there.
                if (pin.Supports(MicronPinFunction.IR_Transmit) && IoPageViewModel.CurrentFunction(rom.Pins.IndexOf(pin)) == Function.InputOutput)
                {
                    rom.IrCarry = IrCarry.Low;
                    rom.IrFreq = Quaneno.Core.IrFreq.F38_46;
                    break;
                }
            }
        }

        /// <summary>
        /// Holds nothing to release.
        /// </summary>
        public override void Close()
        {
        }
    }
}
