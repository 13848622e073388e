/*
 * Adapts `HwOptionNy8BM84AViewModel` for another NY8 chip. It adds a three-way PWM deadband
 * location picker stored as two mask-ROM flags, and on load fixes the LVR, oscillator and
 * PWM-mapping settings. It also shows ultra-sink and CMP/op-amp columns for each pin. `Load` turns
 * the flags into a picker choice and `Save` writes them back after the base save;
 * `CustomLoadIoModel` and `CustomSaveIoModel` convert between each pin's `LargeSink`/`UltraSink`
 * flags and a single `DriveSinkType`. `ChangeLvrVoltageStatus` also re-evaluates whether the 2T
 * instruction clock may be offered.
 */
namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel
{
    using Quaneno.Chips.Gui.MaskOptionWindows.Common.ViewModel;
    using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.Model;
    using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel.UserControls;
    using Quaneno.Chips.Gui.Microns;
    using Quaneno.Core;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;

    public class HwOptionNy8F2481ViewModel : HwOptionNy8BM84AViewModel
    {
        /// <summary>
        /// Index 0 is shown as the first mapping body and index 1 as the second.
        /// </summary>
        private static List<string> _pwmMappingOptions = new List<string> { "NY8BE64A", "NY8BM62D" };

        private static List<string> _pwm2Pins = new List<string> { "PA.4", "PA.7", "PB.3", "PB.4", "PB.7" };

        private static List<string> _pwm4Pins = new List<string> { "PA.1", "PA.4", "PB.3", "PC.1", "PC.3" };

        private static List<string> _extInt0Pins = new List<string> { "PA.4", "PB.0", "PB.4" };

        /// <summary>
        /// Maps a pin name to the op-amp label that `CustomLoadIoModel` appends after "CMP/" for
        /// pins supporting `UniversalAop`. Pins not listed here get no op-amp label.
        /// </summary>
        private static Dictionary<string, string> _opaFunctionMapping = new Dictionary<string, string>()
        {
            { "PA.2", "INN1" },
            { "PA.3", "INP1" },
            { "PC.2", "OPO1" },
            { "PC.3", "INN0" },
            { "PC.4", "INP0" },
            { "PC.5", "OPO0" },
        };

        /// <summary>
        /// Text for the third deadband choice, which stands for a non-default full-bridge pair.
        /// </summary>
        private const string CCP1Option3Text = "PA.7 / PA.6 / PA.5 / PA.4";

        /// <summary>
        /// `OptionOne` means both default pairs are used, `OptionTwo` a non-default deadband pair,
        /// and `OptionThree` a non-default full-bridge pair.
        /// </summary>
        public CustomThreeOptionViewModel PwmDeadbandLocationVm { get; set; } = new CustomThreeOptionViewModel();

        public HwOptionNy8F2481ViewModel(IMicronMaskRom maskRom, MaskOptionWindowConfig config, bool isEngineerMode = false, bool isQuanenoEngineerMode = false) : base(maskRom, config, isEngineerMode, isQuanenoEngineerMode)
        {
        }

        /// <summary>
        /// Runs the base load first, then overrides the VHRC default, the LVR capabilities
        /// (`LvrSetting` is always `AlwaysOn`) and the picker texts.
        /// </summary>
        protected override void Load(string filePath)
        {
            base.Load(filePath);
            OscFrequencyVm.DefaultVHRCOption = IrcFreq.IRC_13MHz;
            LvrVm.SupportRegisterControl = false;
            LvrVm.SupportHaltModeOff = false;
            LvrVm.LvrSetting = LvrSettingWithHaltMode.AlwaysOn;
            PwmDeadbandLocationVm.HeaderText = PwmDeadbandLocationHeader;
            PwmDeadbandLocationVm.OptionOneText = _pwmDeadbandPins[0];
            PwmDeadbandLocationVm.OptionTwoText = _pwmDeadbandPins[1];
            PwmDeadbandLocationVm.OptionThreeText = CCP1Option3Text;
            PwmDeadbandLocationVm.ControlVisibility = Visibility.Visible;
            PwmDeadbandLocationVm.DefaultOption = OptionSelect.OptionOne;
            // The full-bridge flag is checked first. If `UsingDefaultFullBridgePair` is `Disable`,
            // the picker shows option three whatever the deadband flag says; otherwise a disabled
            // deadband flag gives option two.
            PwmDeadbandLocationVm.Option = _maskRom.UsingDefaultFullBridgePair == OptionSwitch.Disable ? OptionSelect.OptionThree : _maskRom.UsingDefaultPwmDeadbandPair == OptionSwitch.Disable
                ? OptionSelect.OptionTwo
                : OptionSelect.OptionOne;
            PwmMappingVm.FirstBodyName = _pwmMappingOptions[0];
            PwmMappingVm.SecondBodyName = _pwmMappingOptions[1];
            PwmMappingVm.CurrentBodyName = _maskRom.Id.ToString();
            PwmMappingVm.ThirdVisibility = Visibility.Collapsed;
            // Option two is selected only when the stored mapping body equals `NY8BE64A`; every
            // other body loads as option one.
            PwmMappingVm.Option = (int)_maskRom.PwmMappingBody == (int)MaskRomId.NY8BE64A ? OptionSelect.OptionTwo : OptionSelect.OptionOne;
            PwmMappingVm.OptionChangedAction = PwmMappingChanged;
            PwmMappingChanged();
        }

        /// <summary>
        /// A pin that supports `UltraSink` shows the ultra drive/sink column instead of the
        /// large-drive/ultra-sink column. Its drive/sink type is derived with `UltraSink` checked
        /// before `LargeSink`, so a pin with both flags enabled loads as an ultra type.
        /// </summary>
        protected override void CustomLoadIoModel(IoModel model, NY8MicronPin pin, List<MicronPinFunction> functionList)
        {
            model.SinkVisibility = Visibility.Visible;
            model.SmallSinkVisibility = Visibility.Collapsed;
            model.LargeDriveUltraSinkVisibility = Visibility.Visible;
            model.UltraDriveSinkVisibility = Visibility.Collapsed;

            if (pin.Supports(MicronPinFunction.UltraSink))
            {
                model.UltraDriveSinkVisibility = Visibility.Visible;
                model.LargeDriveUltraSinkVisibility = Visibility.Collapsed;
            }

            // The same `UltraSink` flag gives `Ultra` on ultra-capable pins and
            // `LargeDriveUltraSink` on other pins.
            if (pin.Supports(MicronPinFunction.UltraSink) && pin.UltraSink == OptionSwitch.Enable)
            {
                model.DriveSinkType = DriveSinkType.Ultra;
            }
            else if (pin.UltraSink == OptionSwitch.Enable)
            {
                model.DriveSinkType = DriveSinkType.LargeDriveUltraSink;
            }
            else if (pin.LargeSink == OptionSwitch.Enable)
            {
                model.DriveSinkType = DriveSinkType.LargeDriveSink;
            }
            else
            {
                model.DriveSinkType = DriveSinkType.Normal;
            }

            if (pin.Supports(MicronPinFunction.Cmp))
            {
                model.CmpOpaText = "CMP";
            }

            // An op-amp pin missing from `_opaFunctionMapping` returns early, keeping any "CMP"
            // text and leaving analog visibility unchanged. For example, PC.3 with CMP support
            // shows "CMP/INN0".
            if (pin.Supports(MicronPinFunction.UniversalAop))
            {
                if (!_opaFunctionMapping.TryGetValue(model.PinName, out var newText))
                {
                    return;
                }

                if (pin.Supports(MicronPinFunction.Cmp))
                {
                    model.CmpOpaText = "CMP/" + newText;
                }
                else
                {
                    model.CmpOpaText = newText;
                }

                model.AnalogVisibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// The deadband flags are written after `base.Save` returns. An `Option` value outside the
        /// three cases leaves both flags unchanged.
        /// </summary>
        protected override void Save(string filePath)
        {
            base.Save(filePath);
            switch (PwmDeadbandLocationVm.Option)
            {
                case OptionSelect.OptionOne:
                    _maskRom.UsingDefaultPwmDeadbandPair = OptionSwitch.Enable;
                    _maskRom.UsingDefaultFullBridgePair = OptionSwitch.Enable;
                    break;

                case OptionSelect.OptionTwo:
                    _maskRom.UsingDefaultPwmDeadbandPair = OptionSwitch.Disable;
                    _maskRom.UsingDefaultFullBridgePair = OptionSwitch.Enable;
                    break;

                case OptionSelect.OptionThree:
                    _maskRom.UsingDefaultPwmDeadbandPair = OptionSwitch.Enable;
                    _maskRom.UsingDefaultFullBridgePair = OptionSwitch.Disable;
                    break;
            }
        }

        /// <summary>
        /// Reverse of the load mapping: `LargeDriveSink` sets only `LargeSink`, both ultra types
        /// set only `UltraSink`, and `Normal` clears both flags.
        /// </summary>
        protected override void CustomSaveIoModel(IoModel model, NY8MicronPin pin)
        {
            pin.LargeSink = model.DriveSinkType == DriveSinkType.LargeDriveSink ? OptionSwitch.Enable : OptionSwitch.Disable;
            pin.UltraSink = model.DriveSinkType == DriveSinkType.Ultra || model.DriveSinkType == DriveSinkType.LargeDriveUltraSink ? OptionSwitch.Enable : OptionSwitch.Disable;
        }

        private void PwmMappingChanged()
        {
        }

        /// <summary>
        /// After the base recomputes the LVR state, 2T availability is refreshed. A
        /// `XtalDividedBy2` instruction clock that is no longer allowed falls back to
        /// `HIRCDividedBy4`.
        /// </summary>
        protected override void ChangeLvrVoltageStatus()
        {
            base.ChangeLvrVoltageStatus();
            OscFrequencyVm.Enable2T = Is2TEnable();
            if (!OscFrequencyVm.Enable2T && OscFrequencyVm.InstructionClock == InstructionClockSelection.XtalDividedBy2)
            {
                OscFrequencyVm.InstructionClock = InstructionClockSelection.HIRCDividedBy4;
            }
        }

        /// <summary>
        /// 2T is refused only when the high IRC frequency is 24 MHz.
        /// </summary>
        private bool Is2TEnable()
        {
            if (OscFrequencyVm.HighIrcFreq == IrcFreq.IRC_24MHz)
            {
                return false;
            }

            return true;
        }
    }
}
