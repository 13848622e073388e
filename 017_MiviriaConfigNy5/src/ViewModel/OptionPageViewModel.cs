/*
 * Holds the chip-wide settings: voltage, clock, pull-high resistor, pause/resume, PWM current, IR
 * frequency and IR carrier. Load reads them from an NY5MaskRom and maps any unrecognised ROM value
 * to a default. Save writes the page values back and throws ArgumentOutOfRangeException for a page
 * value outside the known cases. Save writes to the ROM stored by the last Load, so Load must run
 * first. Each property raises its change notification only when the value really changes.
 */
using System;
using Quaneno.Core;

namespace Miviria.Config.Ny5.ViewModel
{
    internal class OptionPageViewModel : PageViewModelBase
    {
        /// <summary>
        /// Set by Load and reused by Save as the target ROM.
        /// </summary>
        private IMicronMaskRom _rom;
        private Voltage _voltage;
        private Clock _clock;
        private bool _enablePause;
        private bool _supportPwmCurrent;
        private PwmCurrent _pwmCurrent;
        private IrFreq _irFreq;
        private IrCarrier _irCarrier;
        private Resistor _resistor;

        public OptionPageViewModel(IMaskRom model)
        {
            Load(model);
        }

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

        public bool EnablePause
        {
            get { return _enablePause; }
            set
            {
                if (_enablePause != value)
                {
                    _enablePause = value;
                    OnPropertyChanged("EnablePause");
                }
            }
        }

        /// <summary>
        /// Set from the ROM's LargePwm support in Load. It decides whether PwmCurrent is taken from
        /// the user or forced to Large.
        /// </summary>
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

        #region Implementation of IConfigurationView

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

            // The model must be an NY5MaskRom, since rom is used without a null check.
            var rom = _rom as NY5MaskRom;
            // Any Vdd other than V3_0 or V4_5 is shown as V3_0.
            switch (rom.Vdd)
            {
                case VddVoltage.V3_0:
                    Voltage = Voltage.V3_0;
                    break;
                case VddVoltage.V4_5:
                    Voltage = Voltage.V4_5;
                    break;
                default:
                    Voltage = Voltage.V3_0;
                    break;
            }

            switch (rom.SystemClock)
            {
                case SystemClock.C1M:
                    Clock = Clock.C1M;
                    break;
                case SystemClock.C2M:
                    Clock = Clock.C2M;
                    break;
                default:
                    Clock = Clock.C1M;
                    break;
            }
            // Any unlisted pull-high value is shown as Weak.
            switch (rom.PullHighR)
            {
                case PullHighR.Strong:
                    Resistor = Resistor.Strong;
                    break;
                case PullHighR.Weak:
                    Resistor = Resistor.Weak;
                    break;
                default:
                    Resistor = Resistor.Weak;
                    break;
            }

            EnablePause = rom.PauseResume == OptionSwitch.Enabled;
            // Without LargePwm support, PwmCurrent is always Large. With support, only Small stays
            // Small and every other ROM value is shown as Large.
            SupportPwmCurrent = rom.Supports(HardwareFunction.LargePwm);
            if (SupportPwmCurrent)
            {
                var pwmCurrent = rom.PwmCurrent;
                PwmCurrent = pwmCurrent == PwmCurrent.Small ? PwmCurrent.Small : PwmCurrent.Large;
            }
            else
            {
                PwmCurrent = PwmCurrent.Large;
            }

            // The case labels name Quaneno.Core.IrFreq in full to tell the core enum apart from
            // the IrFreq type used by the page property. Freq_40M_DIV64 and any unknown frequency
            // both map to F40_00.
            switch (rom.IrFreq)
            {
                case Quaneno.Core.IrFreq.Freq_55_56K:
                    IrFreq = IrFreq.F55_56;
                    break;
                case Quaneno.Core.IrFreq.Freq_45_46K:
                    IrFreq = IrFreq.F45_46;
                    break;
                case Quaneno.Core.IrFreq.Freq_43_48K:
                    IrFreq = IrFreq.F43_48;
                    break;
                case Quaneno.Core.IrFreq.Freq_41_67K:
                    IrFreq = IrFreq.F41_67;
                    break;
                case Quaneno.Core.IrFreq.Freq_40M_DIV64:
                    IrFreq = IrFreq.F40_00;
                    break;
                case Quaneno.Core.IrFreq.Freq_38_46K:
                    IrFreq = IrFreq.F38_46;
                    break;
                case Quaneno.Core.IrFreq.Freq_37_04K:
                    IrFreq = IrFreq.F37_04;
                    break;
                default:
                    IrFreq = IrFreq.F40_00;
                    break;
            }

            // Any unlisted carrier value is shown as Low.
            switch (rom.IrCarry)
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

        /// <summary>
        /// Each switch here reverses the one in Load. A ROM value that Load replaced with a default
        /// is therefore saved back as that default.
        /// </summary>
        public override void Save()
        {
            var rom = _rom as NY5MaskRom;

            switch (Voltage)
            {
                case Voltage.V3_0:
                    rom.Vdd = VddVoltage.V3_0;
                    break;
                case Voltage.V4_5:
                    rom.Vdd = VddVoltage.V4_5;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            switch (Clock)
            {
                case Clock.C1M:
                    rom.SystemClock = SystemClock.C1M;
                    break;
                case Clock.C2M:
                    rom.SystemClock = SystemClock.C2M;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            switch (Resistor)
            {
                case Resistor.Weak:
                    rom.PullHighR = PullHighR.Weak;
                    break;
                case Resistor.Strong:
                    rom.PullHighR = PullHighR.Strong;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            rom.PauseResume = EnablePause ? OptionSwitch.Enabled : OptionSwitch.Disabled;
            // Chips without LargePwm support always get Large, whatever PwmCurrent holds.
            if (SupportPwmCurrent)
            {
                rom.PwmCurrent = PwmCurrent;
            }
            else
            {
                rom.PwmCurrent = PwmCurrent.Large;
            }

            switch (IrFreq)
            {
                case IrFreq.F37_04:
                    rom.IrFreq = Quaneno.Core.IrFreq.Freq_37_04K;
                    break;
                case IrFreq.F38_46:
                    rom.IrFreq = Quaneno.Core.IrFreq.Freq_38_46K;
                    break;
                // F40_00 is written as Freq_40M_DIV64, matching how Load shows that value.
                case IrFreq.F40_00:
                    rom.IrFreq = Quaneno.Core.IrFreq.Freq_40M_DIV64;
                    break;
                case IrFreq.F41_67:
                    rom.IrFreq = Quaneno.Core.IrFreq.Freq_41_67K;
                    break;
                case IrFreq.F43_48:
                    rom.IrFreq = Quaneno.Core.IrFreq.Freq_43_48K;
                    break;
                case IrFreq.F45_46:
                    rom.IrFreq = Quaneno.Core.IrFreq.Freq_45_46K;
                    break;
                case IrFreq.F55_56:
                    rom.IrFreq = Quaneno.Core.IrFreq.Freq_55_56K;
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
        }

        /// <summary>
        /// The page holds no subscriptions or resources to release.
        /// </summary>
        public override void Close()
        {
        }

        #endregion
    }
}
