/*
 * Binds one NY8 chip's mask-option window to its `IMicronMaskRom` and adds four view models to
 * those of `HwOptionNy8BM72AViewModel`: three two-option pickers (VREFH pin, IR pin, EEPROM write
 * mode) and an ISP switch. Pin locations come in through `CreateIoModelGroup`, which sets each
 * picker from the function flags on that picker's second-location pin. They go back out through
 * `SaveIoModelGroup`, which rewrites those flags on each candidate pin from the current choices.
 * `Save` copies the trigger level, EEPROM and ISP settings into the shared `_maskRom` before the
 * base save, and the IRC frequency and divider after it. The other overrides set the visible
 * controls, the sink columns and the sink-type toggling for this chip.
 */
namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel
{
    using Quaneno.Chips.Gui.MaskOptionWindows.Common.ViewModel;
    using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.Model;
    using Quaneno.Chips.Gui.Microns;
    using Quaneno.Core;
    using System.Collections.Generic;
    using System.Windows;
    using PwmCurrent = Quaneno.Core.PwmCurrent;

    public class HwOptionNy8BE62DViewModel : HwOptionNy8BM72AViewModel
    {
        /// <summary>
        /// For each movable function, Pin1 is the option-one location and Pin2 the option-two
        /// location; `CreateIoModelGroup` matches pins against the Pin2 names, and
        /// `CustomCellChanged` compares against `IrPin1`.
        /// </summary>
        private const string ExVhrefLocationHeader = "VREFH Pin";
        private const string ExVhrefPin1 = "PA.0";
        private const string ExVhrefPin2 = "PB.1";
        private const string Pwm1LocationHeader = "PWM1 Output Pin";
        private const string Pwm1Pin1 = "PB.1";
        private const string Pwm1Pin2 = "PB.4";
        private const string Pwm2LocationHeader = "PWM2 Output Pin";
        private const string Pwm2Pin1 = "PA.4";
        private const string Pwm2Pin2 = "PB.5";
        private const string Pwm3LocationHeader = "PWM3 Output Pin";
        private const string Pwm3Pin1 = "PA.2";
        private const string Pwm3Pin2 = "PA.7";
        private const string ExtInt0LocationHeader = "INT0 Input Pin";
        private const string ExtInt0Pin1 = "PB.5";
        private const string ExtInt0Pin2 = "PB.0";
        private const string ExtInt1LocationHeader = "INT1 Input Pin";
        private const string ExtInt1Pin1 = "PA.3";
        private const string ExtInt1Pin2 = "PB.1";
        private const string ExtClkLocationHeader = "EX__CKI1 Input Pin";
        private const string ExtClkPin1 = "PA.2";
        private const string ExtClkPin2 = "PA.1";
        private const string IrLocationHeader = "IR Output Pin";
        private const string IrPin1 = "PB.1";
        private const string IrPin2 = "PA.3";
        private const string EEPROMWriteModeHeader = "EEPROM Write Mode";
        private const string EEPROMWriteModeOption1Text = "One Byte";
        private const string EEPROMWriteModeOption2Text = "Continuous Write";
        private const string IspHeader = "ISP";

        /// <summary>
        /// `Option` is `OptionOne` for PA.0 and `OptionTwo` for PB.1. It is read from PB.1's
        /// `ExVHRef` flag on load and written to both pins on save.
        /// </summary>
        private readonly CustomTwoOptionViewModel _exVhrefLocationVm = new CustomTwoOptionViewModel();

        /// <summary>
        /// `OptionOne` puts IR output on PB.1 and `OptionTwo` on PA.3, matching the `IrTx`
        /// assignments in `SaveIoModelGroup`.
        /// </summary>
        private readonly CustomTwoOptionViewModel _irLocationVm = new CustomTwoOptionViewModel();

        /// <summary>
        /// `Save` maps `OptionTwo` to `EEPROMWriteMode.HardwareContinuousWrite`; any other choice
        /// becomes `EEPROMWriteMode.Continuous`.
        /// </summary>
        private readonly CustomTwoOptionViewModel _eePROMWriteModeVm = new CustomTwoOptionViewModel();

        public CustomTwoOptionViewModel ExVhrefLocationVm
        {
            get
            {
                return _exVhrefLocationVm;
            }
           
        }

        public CustomTwoOptionViewModel IrLocationVm
        {
            get
            {
                return _irLocationVm;
            }
            
        }

        public CustomTwoOptionViewModel EEPROMWriteModeVm
        {
            get
            {
                return _eePROMWriteModeVm;
            }
           
        }

        /// <summary>
        /// `Save` copies its value into `IspFunciton`, and `IspStatusChanged` uses it to lock or
        /// free the reset pins and the shortest startup time.
        /// </summary>
        public EnableDisableViewModel IspVm { get; } = new EnableDisableViewModel();

        public HwOptionNy8BE62DViewModel(IMicronMaskRom maskRom, MaskOptionWindowConfig config, bool isEngineerMode = false, bool isQuanenoEngineerMode = false) : base(maskRom, config, isEngineerMode, isQuanenoEngineerMode)
        {
        }

        /// <summary>
        /// With a built-in capacitor selected, LVR must have a real level: `LVRLEVEL_NOSUPPORT`
        /// becomes 2.0 V and `Lvr16Enable` is cleared. When the capacitor is disabled, the LVR
        /// state is recomputed but the current voltage is kept.
        /// </summary>
        private void OnBuildInCapChanged()
        {
            if (this.BuildInCapVm.BuildInCap != ELxtBuildInCap.Disable)
            {
                if (LvrVm.LvrVoltage == Core.LvrVoltage.LVRLEVEL_NOSUPPORT)
                {
                    LvrVm.LvrVoltage = Core.LvrVoltage.VIL_2_0V;
                }

                LvrVm.Lvr16Enable = false;
            }
            else
            {
                RestoreLvrVoltageStatus(LvrVm.LvrVoltage);
            }
        }

        /// <summary>
        /// The voltage is captured as an argument before `ChangeLvrVoltageStatus` runs and written
        /// back afterwards, so the user's selection survives whatever that call does to
        /// `LvrVoltage`.
        /// </summary>
        private void RestoreLvrVoltageStatus(LvrVoltage currentVoltage)
        {
            ChangeLvrVoltageStatus();
            LvrVm.LvrVoltage = currentVoltage;
        }

        /// <summary>
        /// After the base text is refreshed, a low oscillator in `IncludePLL` mode triggers a
        /// recompute of the LVR state that keeps the selected voltage.
        /// </summary>
        protected override void GetInternalTimerSourceText()
        {
            base.GetInternalTimerSourceText();
            if (OscFrequencyVm.LowOsc == Core.OscMode.IncludePLL) RestoreLvrVoltageStatus(LvrVm.LvrVoltage);
        }

        /// <summary>
        /// Does not call the base `LayoutChange`, so the layout for this chip is exactly the set of
        /// controls enabled or shown here.
        /// </summary>
        protected override void LayoutChange()
        {
            IrCurrentVm.IsEnable = true;
            NoiseFilterVm.IsEnable = true;
            StartupTimeVm.LowestTimeTitle = "300 us";
            StartupTimeVm.LowTimeVisibility = Visibility.Visible;
            ExCkiSyncModeVm.ControlVisibility = Visibility.Visible;
            PowerOnClockVm.ControlVisibility = Visibility.Visible;
            ReadIoSourceVm.ControlVisibility = Visibility.Visible;
            Xtl32SpeedUpVm.ControlVisibility = Visibility.Visible;
            Timer0BorderVisibility = Visibility.Visible;
            TriggerLevelVm.ControlVisibility = Visibility.Visible;
        }

        /// <summary>
        /// Trigger level, EEPROM mode and ISP are written before `base.Save`. The IRC frequency and
        /// divider are written after it, so any values the base save assigns to those two
        /// properties are replaced.
        /// </summary>
        protected override void Save(string filePath)
        {
            _maskRom.InputVoltageHighLevel = TriggerLevelVm.VIH;
            _maskRom.InputVoltageLowLevel = TriggerLevelVm.VIL;
            _maskRom.Schmit = TriggerLevelVm.Schmit;

            _maskRom.EEPROMWriteMode = EEPROMWriteModeVm.Option == OptionSelect.OptionTwo
               ? EEPROMWriteMode.HardwareContinuousWrite
               : EEPROMWriteMode.Continuous;
            _maskRom.IspFunciton = IspVm.Option;
            base.Save(filePath);
            _maskRom.IrcFreq = OscFrequencyVm.HighIrcFreqWithDividerVm.HighIrcFreq;
            _maskRom.FreqDivider = OscFrequencyVm.HighIrcFreqWithDividerVm.FreqDivider;
        }

        /// <summary>
        /// Runs after the base has built the IO models and only derives picker state. Each picker
        /// is set to `OptionTwo` only when its function flag is enabled on the second-location pin;
        /// otherwise it stays on `OptionOne`.
        /// </summary>
        protected override void CreateIoModelGroup(NY8MaskRom maskRom)
        {
            base.CreateIoModelGroup(maskRom);
            foreach (var pin in maskRom.Pins)
            {
                if (pin is NY8MicronPin microPin)
                {
                    // Builds the same "PA.0"-style name as the pin constants, e.g. port A, feet 0
                    // gives "PA.0".
                    var pinName = string.Format("{0}.{1}", Quaneno.Chips.Gui.MaskOptionWindows.Common.ConvertUtility.GetPortString(microPin.Port), microPin.Feet);
                    // PB.1 is both `ExVhrefPin2` and `ExtInt1Pin2`, so this one match sets both
                    // the VREFH and INT1 pickers.
                    if (pinName == ExVhrefPin2)
                    {
                        ExVhrefLocationVm.Option = microPin.ExVHRef == OptionSwitch.Enable ? OptionSelect.OptionTwo : OptionSelect.OptionOne;
                        ExtInt1LocationVm.Option = microPin.ExtIntInput == OptionSwitch.Enable ? OptionSelect.OptionTwo : OptionSelect.OptionOne;
                    }

                    if (pinName == Pwm1Pin2)
                    {
                        Pwm1LocationVm.Option = microPin.PwmOutput == OptionSwitch.Enable ? OptionSelect.OptionTwo : OptionSelect.OptionOne;
                    }

                    if (pinName == Pwm2Pin2)
                    {
                        Pwm2LocationVm.Option = microPin.PwmOutput == OptionSwitch.Enable ? OptionSelect.OptionTwo : OptionSelect.OptionOne;
                    }

                    if (pinName == Pwm3Pin2)
                    {
                        Pwm3LocationVm.Option = microPin.PwmOutput == OptionSwitch.Enable ? OptionSelect.OptionTwo : OptionSelect.OptionOne;
                    }

                    if (pinName == ExtInt0Pin2)
                    {
                        ExtInt0LocationVm.Option = microPin.ExtIntInput == OptionSwitch.Enable ? OptionSelect.OptionTwo : OptionSelect.OptionOne;
                    }

                    if (pinName == ExtClkPin2)
                    {
                        ExtClkLocationVm.Option = microPin.ExtClkInput == OptionSwitch.Enable ? OptionSelect.OptionTwo : OptionSelect.OptionOne;
                    }

                    if (pinName == IrPin2)
                    {
                        IrLocationVm.Option = microPin.IrTx == OptionSwitch.Enable ? OptionSelect.OptionTwo : OptionSelect.OptionOne;
                    }
                }
            }
        }

        /// <summary>
        /// Runs after the base save, so the flags assigned here are the final values on these pins.
        /// Each picker drives two pins in opposite senses; for example, `Pwm1LocationVm` at
        /// `OptionTwo` disables PWM on PB.1 and enables it on PB.4.
        /// </summary>
        protected override void SaveIoModelGroup()
        {
            base.SaveIoModelGroup();

            foreach (var pin in _maskRom.Pins)
            {
                if (pin is NY8MicronPin microPin)
                {
                    // PA.0 is the option-one VREFH location.
                    if (microPin.Port == MicronPort.PortA && microPin.Feet == 0)
                    {
                        microPin.ExVHRef = ExVhrefLocationVm.Option == OptionSelect.OptionOne ? OptionSwitch.Enable : OptionSwitch.Disable;
                    }

                    // PB.1 serves as VREFH choice two, PWM1 choice one, INT1 choice two and IR choice one.
                    if (microPin.Port == MicronPort.PortB && microPin.Feet == 1)
                    {
                        microPin.ExVHRef = ExVhrefLocationVm.Option == OptionSelect.OptionTwo ? OptionSwitch.Enable : OptionSwitch.Disable;
                        microPin.PwmOutput = Pwm1LocationVm.Option == OptionSelect.OptionOne ? OptionSwitch.Enable : OptionSwitch.Disable;
                        microPin.ExtIntInput = ExtInt1LocationVm.Option == OptionSelect.OptionTwo ? OptionSwitch.Enable : OptionSwitch.Disable;
                        microPin.IrTx = IrLocationVm.Option == OptionSelect.OptionOne ? OptionSwitch.Enable : OptionSwitch.Disable;
                    }

                    // PB.4 is the option-two PWM1 location.
                    if (microPin.Port == MicronPort.PortB && microPin.Feet == 4)
                    {
                        microPin.PwmOutput = Pwm1LocationVm.Option == OptionSelect.OptionTwo ? OptionSwitch.Enable : OptionSwitch.Disable;
                    }

                    // PA.4 is the option-one PWM2 location.
                    if (microPin.Port == MicronPort.PortA && microPin.Feet == 4)
                    {
                        microPin.PwmOutput = Pwm2LocationVm.Option == OptionSelect.OptionOne ? OptionSwitch.Enable : OptionSwitch.Disable;
                    }

                    // PB.5 is PWM2 choice two and INT0 choice one.
                    if (microPin.Port == MicronPort.PortB && microPin.Feet == 5)
                    {
                        microPin.PwmOutput = Pwm2LocationVm.Option == OptionSelect.OptionTwo ? OptionSwitch.Enable : OptionSwitch.Disable;
                        microPin.ExtIntInput = ExtInt0LocationVm.Option == OptionSelect.OptionOne ? OptionSwitch.Enable : OptionSwitch.Disable;
                    }

                    // PA.2 is PWM3 choice one and EX_CKI1 choice one.
                    if (microPin.Port == MicronPort.PortA && microPin.Feet == 2)
                    {
                        microPin.PwmOutput = Pwm3LocationVm.Option == OptionSelect.OptionOne ? OptionSwitch.Enable : OptionSwitch.Disable;
                        microPin.ExtClkInput = ExtClkLocationVm.Option == OptionSelect.OptionOne ? OptionSwitch.Enable : OptionSwitch.Disable;
                    }

                    // PA.7 is the option-two PWM3 location.
                    if (microPin.Port == MicronPort.PortA && microPin.Feet == 7)
                    {
                        microPin.PwmOutput = Pwm3LocationVm.Option == OptionSelect.OptionTwo ? OptionSwitch.Enable : OptionSwitch.Disable;
                    }

                    // PB.0 is the option-two INT0 location.
                    if (microPin.Port == MicronPort.PortB && microPin.Feet == 0)
                    {
                        microPin.ExtIntInput = ExtInt0LocationVm.Option == OptionSelect.OptionTwo ? OptionSwitch.Enable : OptionSwitch.Disable;
                    }

                    // PA.3 is INT1 choice one and IR choice two, the mirror of PB.1.
                    if (microPin.Port == MicronPort.PortA && microPin.Feet == 3)
                    {
                        microPin.ExtIntInput = ExtInt1LocationVm.Option == OptionSelect.OptionOne ? OptionSwitch.Enable : OptionSwitch.Disable;
                        microPin.IrTx = IrLocationVm.Option == OptionSelect.OptionTwo ? OptionSwitch.Enable : OptionSwitch.Disable;
                    }

                    // PA.5 has no picker; its external-interrupt input is set to `Enable` on every
                    // save.
                    if (microPin.Port == MicronPort.PortA && microPin.Feet == 5)
                    {
                        microPin.ExtIntInput = OptionSwitch.Enable;
                    }

                    // PA.1 is the option-two EX_CKI1 location.
                    if (microPin.Port == MicronPort.PortA && microPin.Feet == 1)
                    {
                        microPin.ExtClkInput = ExtClkLocationVm.Option == OptionSelect.OptionTwo ? OptionSwitch.Enable : OptionSwitch.Disable;
                    }
                }
            }
        }

        /// <summary>
        /// Every pin shows the sink column and the sink-drive column by default. A pin that
        /// supports `SmallSink` swaps the sink-drive column for the small-sink column.
        /// </summary>
        protected override void CustomLoadIoModel(IoModel model, NY8MicronPin pin, List<MicronPinFunction> functionList)
        {
            model.SinkVisibility = Visibility.Visible;
            model.SmallSinkVisibility = Visibility.Collapsed;
            model.SinkDriveVisibility = Visibility.Visible;

            if (pin.Supports(MicronPinFunction.SmallSink))
            {
                model.SmallSinkVisibility = Visibility.Visible;
                model.SinkDriveVisibility = Visibility.Collapsed;
            }
        }

        protected override void CustomSaveIoModel(IoModel model, NY8MicronPin pin)
        {
        }

        /// <summary>
        /// Only a click on a column whose header text starts with "Small" changes anything. The
        /// sink type is left unchanged when that pin shows neither small-sink nor sink-drive, or
        /// when the whole sink column is hidden.
        /// </summary>
        protected override void CustomCellChanged(IoModel item, object header)
        {
            if (header.ToString().StartsWith("Small"))
            {
                if ((item.SmallSinkVisibility != Visibility.Visible && item.SinkDriveVisibility != Visibility.Visible) ||
                     SinkColumnVisibility != Visibility.Visible)
                {
                    return;
                }

                // While IR current is `High`, the sink type of PB.1 (`IrPin1`) cannot be toggled.
                if (IrCurrentVm.IrCurrent == PwmCurrent.High && item.PinName == IrPin1)
                {
                    return;
                }

                // Small or SmallOnly switches to Normal, and any other type switches to SmallOnly.
                item.SinkType = item.SinkType == SinkType.Small || item.SinkType == SinkType.SmallOnly
                      ? SinkType.Normal
                      : SinkType.SmallOnly;
            }
        }

        /// <summary>
        /// Returns the divided high IRC frequency as display text, or `string.Empty` for a divider
        /// or frequency not listed below. For example, 19.2 / 16 = 1.2 gives "= 1.2 MHz", and 13.6
        /// / 16 = 0.85 is shown as "= 850 KHz".
        /// </summary>
        private string GetHighIRCFrequencyText()
        {
            int denominator = 0;

            switch (OscFrequencyVm.HighIrcFreqWithDividerVm.FreqDivider)
            {
                case FrequencyDivider.RcDividedBy1:
                    denominator = 1;
                    break;

                case FrequencyDivider.RcDividedBy2:
                    denominator = 2;
                    break;

                case FrequencyDivider.RcDividedBy4:
                    denominator = 4;
                    break;

                case FrequencyDivider.RcDividedBy8:
                    denominator = 8;
                    break;

                case FrequencyDivider.RcDividedBy16:
                    denominator = 16;
                    break;

                default:
                    return string.Empty;
            }

            double numerator = 0;

            switch (OscFrequencyVm.HighIrcFreqWithDividerVm.HighIrcFreq)
            {
                case IrcFreq.IRC_13MHz:
                    numerator = 13.6d;
                    break;

                case IrcFreq.IRC_14MHz:
                    numerator = 14.4d;
                    break;

                case IrcFreq.IRC_16MHz:
                    numerator = 16;
                    break;

                case IrcFreq.IRC_19MHz:
                    numerator = 19.2d;
                    break;

                case IrcFreq.IRC_20MHz:
                    numerator = 20.8d;
                    break;

                default:
                    return string.Empty;
            }

            var result = numerator / denominator;
            var unitString = "MHz";

            // Results below 1 MHz are scaled by 1000 and labelled KHz.
            if (result < 1)
            {
                result *= 1000;
                unitString = "KHz";
            }

            return string.Format("= {0} {1}", result, unitString);
        }

        /// <summary>
        /// 2T is refused when the high oscillator is `NY8_PLL` at 19 MHz or 20 MHz undivided. For
        /// any other high oscillator mode, it is refused only when the high crystal is 8.192 MHz;
        /// every remaining case allows 2T.
        /// </summary>
        private bool Is2TEnable()
        {
            if (OscFrequencyVm.HighOsc == OscMode.NY8_PLL)
            {
                if (OscFrequencyVm.HighIrcFreqWithDividerVm.HighIrcFreq == IrcFreq.IRC_20MHz &&
                    OscFrequencyVm.HighIrcFreqWithDividerVm.FreqDivider == FrequencyDivider.RcDividedBy1)
                {
                    return false;
                }

                if (OscFrequencyVm.HighIrcFreqWithDividerVm.HighIrcFreq == IrcFreq.IRC_19MHz &&
                   OscFrequencyVm.HighIrcFreqWithDividerVm.FreqDivider == FrequencyDivider.RcDividedBy1)
                {
                    return false;
                }
            }
            else if (OscFrequencyVm.HighCrystal == IrcFreq.Xtal8_192MHz)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Only pins that support the `Reset` function are visited, and a pin with no matching IO
        /// model is skipped.
        /// </summary>
        private void IspStatusChanged()
        {
            foreach (var pin in _maskRom.Pins)
            {
                if (pin.Supports(MicronPinFunction.Reset))
                {
                    var model = GetIoModelByPinName(string.Format("{0}.{1}", Quaneno.Chips.Gui.MaskOptionWindows.Common.ConvertUtility.GetPortString(pin.Port), pin.Feet));

                    if (model == null)
                    {
                        continue;
                    }

                    // While ISP is enabled, the reset function is locked off and a pin already set
                    // to `Reset` drops to `Normal`. Disabling ISP only unlocks the reset function;
                    // it does not restore the previous IO type.
                    if (IspVm.Option == OptionSwitch.Enable)
                    {
                        model.IsResetEnabled = false;
                        if (model.IoType == IoType.Reset)
                        {
                            model.IoType = IoType.Normal;
                        }
                    }
                    else
                    {
                        model.IsResetEnabled = true;
                    }
                }
            }

            // The shortest startup time is available only while ISP is disabled. If it was
            // selected when ISP turns on, the startup time moves to `TwoClock_1_106ms`.
            StartupTimeVm.IsLowestTimeEnabled = IspVm.Option == OptionSwitch.Disable;
            if (!StartupTimeVm.IsLowestTimeEnabled && StartupTimeVm.StartupTime == TimeBase.HalfClock_150us_ms)
            {
                StartupTimeVm.StartupTime = TimeBase.TwoClock_1_106ms;
            }
        }
    }
}
