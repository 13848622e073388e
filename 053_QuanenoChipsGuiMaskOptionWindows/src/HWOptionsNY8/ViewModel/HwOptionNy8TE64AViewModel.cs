/*
 * Configures the hardware option window for one NY8-family chip by extending the A056A view model
 * with pin-location choices, trigger level, EEPROM write mode and an ISP switch. Load copies chip
 * settings from the mask ROM into the option view models, and Save copies them back before calling
 * the base. Pin-location choices have no field of their own: CreateIoModelGroup derives each one
 * from per-pin function flags, and SaveIoModelGroup writes those flags back pin by pin. Turning
 * ISP on, through IspStatusChanged and ChangeLvrVoltageStatus, locks some pin options, forces
 * startup-time and watchdog settings and raises the lowest allowed LVR level.
 */
using Quaneno.Chips.Gui.MaskOptionWindows.Common;
using Quaneno.Chips.Gui.MaskOptionWindows.Common.ViewModel;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.Model;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel.UserControls;
using Quaneno.Chips.Gui.Microns;
using Quaneno.Core;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel
{
    public class HwOptionNy8TE64AViewModel : HwOptionNy8A056AViewModel
    {
        #region Constants about IRTX_Pin

        /// <summary>
        /// Each pin group has a header and two option labels. The pin labels are compared with
        /// names built from a pin's port and pin number, so they must keep exactly that "PA.3" form
        /// to match.
        /// </summary>
        private const string IrLocationHeader = "IR Output Pin";
        private const string IrPin1 = "PA.3";
        private const string IrPin2 = "PB.1";
        #endregion

        #region Constants about PWM1_Pin

        private const string Pwm1LocationHeader = "PWM1 Output Pin";
        private const string Pwm1Pin1 = "PB.4";
        /// <summary>
        /// PB.1 is option two for IR, PWM1 and INT1 and option one for VREFH, so SaveIoModelGroup
        /// writes four separate flags on that single pin.
        /// </summary>
        private const string Pwm1Pin2 = "PB.1";
        #endregion

        #region Constants about PWM2_Pin

        private const string Pwm2LocationHeader = "PWM2 Output Pin";
        private const string Pwm2Pin1 = "PB.5";
        private const string Pwm2Pin2 = "PB.3";
        #endregion

        #region Constants about PWM3_Pin

        private const string Pwm3LocationHeader = "PWM3 Output Pin";
        private const string Pwm3Pin1 = "PA.7";
        private const string Pwm3Pin2 = "PA.2";
        #endregion
        #region Constants about EX_VHREF_Pin

        private const string ExtVHRefLocationHeader = "VREFH Pin";
        private const string ExtVHRefPin1 = "PB.1";
        private const string ExtVHRefPin2 = "PA.0";
        #endregion

        #region Constants about EX_INT0_Pin

        private const string ExtInt0LocationHeader = "INT0 Input Pin";
        private const string ExtInt0Pin1 = "PA.4";
        private const string ExtInt0Pin2 = "PB.5";
        #endregion

        #region Constants about EX_INT1_Pin

        private const string ExtInt1LocationHeader = "INT1 Input Pin";
        private const string ExtInt1Pin1 = "PA.3";
        private const string ExtInt1Pin2 = "PB.1";
        #endregion

        #region Constants about EX_INT2_Pin

        private const string ExtInt2LocationHeader = "INT2 Input Pin";
        private const string ExtInt2Pin1 = "PA.5";
        /// <summary>
        /// Option two here is a plain label, not a pin. SaveIoModelGroup writes INT2 only to PA.5,
        /// so choosing it only clears that pin's flag.
        /// </summary>
        private const string ExtInt2Pin2 = "Disable";
        #endregion

        #region Constants about EX_CKI1_Pin

        private const string ExtClkLocationHeader = "EX__CKI1 Input Pin";
        private const string ExtClkPin1 = "PA.1";
        private const string ExtClkPin2 = "PA.2";
        #endregion

        #region Constants about ISP

        private const string IspHeader = "ISP";
        #endregion

        #region Constants

        /// <summary>
        /// Number of leading LVR enable entries that FixLowestLVR_V24 turns off, which are indices
        /// 0 to 4.
        /// </summary>
        private const int Index_V24 = 5;
        #endregion
        public InputVoltageLevelOptionViewModel TriggerLevelVm { get; } =new InputVoltageLevelOptionViewModel();
        public CustomTwoOptionViewModel EEPROMWriteModeVm { get; } =new CustomTwoOptionViewModel();
        public CustomTwoOptionViewModel IrLocationVm { get; } = new CustomTwoOptionViewModel();
        public CustomTwoOptionViewModel Pwm1LocationVm { get; } = new CustomTwoOptionViewModel();
        /// <summary>
        /// Unlike its siblings this is a three-option control, but Load fills in only two option
        /// texts, and this class reads and writes only OptionOne and OptionTwo.
        /// </summary>
        public CustomThreeOptionViewModel Pwm2LocationVm { get; } = new CustomThreeOptionViewModel();
        public CustomTwoOptionViewModel Pwm3LocationVm { get; } = new CustomTwoOptionViewModel();
        public CustomTwoOptionViewModel ExtVHRefLocationVm { get; } = new CustomTwoOptionViewModel();
        public CustomTwoOptionViewModel ExtInt0LocationVm { get; } = new CustomTwoOptionViewModel();
        public CustomTwoOptionViewModel ExtInt1LocationVm { get; } = new CustomTwoOptionViewModel();
        public CustomTwoOptionViewModel ExtInt2LocationVm { get; } = new CustomTwoOptionViewModel();
        public CustomTwoOptionViewModel ExtClkLocationVm { get; } = new CustomTwoOptionViewModel();


        public EnableDisableViewModel IspVm { get; } = new EnableDisableViewModel();

        public HwOptionNy8TE64AViewModel(IMicronMaskRom maskRom, MaskOptionWindowConfig config, bool isEngineerMode = false, bool isQuanenoEngineerMode=false) : base(maskRom, config, isEngineerMode,isQuanenoEngineerMode)
        {
        }

        protected override void Load(string filePath)
        {
            // The cast gives access to the chip-specific values that are read below.
            var maskRom = _maskRom as NY8MaskRom;
            base.Load(filePath);
            // Brings the EX_CKI sync-mode control in line with the Timer0 source that is current
            // after the base load.
            SetExCkiSyncModeStatus();

            OscFrequencyVm.IVRCFreqVisibility = Visibility.Visible;
            OscFrequencyVm.IVRCFreq = maskRom.IVRCFreq;

            StartupTimeVm.LowestTimeTitle = "300 us";

            // Sets the LVR grid to 5 columns and 2 rows, with the always-on cell at column 0, row
            // 1.
            LvrVm.LvrColumnNum = 5;
            LvrVm.LvrRowNum = 2;
            LvrVm.AlwaysOnColumn = 0;
            LvrVm.AlwaysOnRow = 1;
            LvrVm.HaltModeOptionVisibility = Visibility.Visible;

            TriggerLevelVm.SchmitVisibility = Visibility.Visible;
            TriggerLevelVm.Schmit = maskRom.Schmit;
            TriggerLevelVm.VIH=maskRom.InputVoltageHighLevel;
            TriggerLevelVm.VIL = maskRom.InputVoltageLowLevel;
            TriggerLevelVm.MarginSchmit=new Thickness(10,4,0,5);
            TriggerLevelVm.MarginVIH = new Thickness(5, 4, 0,5);
            TriggerLevelVm.MarginVIL = new Thickness(5, 4, 0,5);

            EEPROMWriteModeVm.ControlVisibility = Visibility.Visible;
            EEPROMWriteModeVm.HeaderText = "EEPROM Write Mode";
            EEPROMWriteModeVm.OptionOneText = "One Byte";
            EEPROMWriteModeVm.OptionTwoText = "Continuous Write";
            EEPROMWriteModeVm.DefaultOption = OptionSelect.OptionOne;
            // Any stored mode other than Continuous maps to option one. Save maps it back the same
            // way, so a load followed by a save keeps the value.
            EEPROMWriteModeVm.Option = maskRom.EEPROMWriteMode == EEPROMWriteMode.Continuous ? OptionSelect.OptionTwo : OptionSelect.OptionOne;


            // The location controls get only texts, visibility and defaults here. Their selected
            // options come from the pin flags in CreateIoModelGroup.
            IrLocationVm.HeaderText = IrLocationHeader;
            IrLocationVm.OptionOneText = IrPin1;
            IrLocationVm.OptionTwoText = IrPin2;
            IrLocationVm.ControlVisibility = Visibility.Visible;
            IrLocationVm.DefaultOption =  OptionSelect.OptionTwo;

            Pwm1LocationVm.HeaderText = Pwm1LocationHeader;
            Pwm1LocationVm.OptionOneText = Pwm1Pin1;
            Pwm1LocationVm.OptionTwoText = Pwm1Pin2;
            Pwm1LocationVm.ControlVisibility = Visibility.Visible;
            Pwm1LocationVm.DefaultOption = OptionSelect.OptionTwo;


            Pwm2LocationVm.HeaderText = Pwm2LocationHeader;
            Pwm2LocationVm.OptionOneText = Pwm2Pin1;
            Pwm2LocationVm.OptionTwoText = Pwm2Pin2;
            Pwm2LocationVm.ControlVisibility = Visibility.Visible;
            Pwm2LocationVm.DefaultOption = OptionSelect.OptionTwo;


            Pwm3LocationVm.HeaderText = Pwm3LocationHeader;
            Pwm3LocationVm.OptionOneText = Pwm3Pin1;
            Pwm3LocationVm.OptionTwoText = Pwm3Pin2;
            Pwm3LocationVm.ControlVisibility = Visibility.Visible;
            Pwm3LocationVm.DefaultOption = OptionSelect.OptionTwo;

            ExtVHRefLocationVm.HeaderText = ExtVHRefLocationHeader;
            ExtVHRefLocationVm.OptionOneText = ExtVHRefPin1;
            ExtVHRefLocationVm.OptionTwoText = ExtVHRefPin2;
            ExtVHRefLocationVm.ControlVisibility = Visibility.Visible;
            ExtVHRefLocationVm.DefaultOption = OptionSelect.OptionTwo;


            ExtInt0LocationVm.HeaderText = ExtInt0LocationHeader;
            ExtInt0LocationVm.OptionOneText = ExtInt0Pin1;
            ExtInt0LocationVm.OptionTwoText = ExtInt0Pin2;
            ExtInt0LocationVm.ControlVisibility = Visibility.Visible;
            ExtInt0LocationVm.DefaultOption = OptionSelect.OptionTwo;


            ExtInt1LocationVm.HeaderText = ExtInt1LocationHeader;
            ExtInt1LocationVm.OptionOneText = ExtInt1Pin1;
            ExtInt1LocationVm.OptionTwoText = ExtInt1Pin2;
            ExtInt1LocationVm.ControlVisibility = Visibility.Visible;
            ExtInt1LocationVm.DefaultOption = OptionSelect.OptionTwo;


            ExtInt2LocationVm.HeaderText = ExtInt2LocationHeader;
            ExtInt2LocationVm.OptionOneText = ExtInt2Pin1;
            ExtInt2LocationVm.OptionTwoText = ExtInt2Pin2;
            ExtInt2LocationVm.ControlVisibility = Visibility.Visible;
            ExtInt2LocationVm.DefaultOption = OptionSelect.OptionTwo;


            ExtClkLocationVm.HeaderText = ExtClkLocationHeader;
            ExtClkLocationVm.OptionOneText = ExtClkPin1;
            ExtClkLocationVm.OptionTwoText = ExtClkPin2;
            ExtClkLocationVm.ControlVisibility = Visibility.Visible;
            ExtClkLocationVm.DefaultOption = OptionSelect.OptionTwo;



            IspVm.HeaderText = IspHeader;
            IspVm.DefaultOption = OptionSwitch.Disable;
            IspVm.Option = maskRom.IspFunciton;
            // Option was assigned before this hook was attached, so the direct call that follows
            // applies the loaded ISP state once. Later toggles run through the hook.
            IspVm.EnableStatusChanged = IspStatusChanged;
            IspStatusChanged();
            LayoutChange();
        }

        protected override void Save(string filePath)
        {
            // The chip fields are written into the mask ROM before base.Save runs, so the base
            // save works on the updated values.
            _maskRom.IVRCFreq = OscFrequencyVm.IVRCFreq;
            _maskRom.Schmit = TriggerLevelVm.Schmit;
            _maskRom.InputVoltageHighLevel = TriggerLevelVm.VIH;
            _maskRom.InputVoltageLowLevel = TriggerLevelVm.VIL;
            _maskRom.EEPROMWriteMode = EEPROMWriteModeVm.Option == OptionSelect.OptionTwo ? EEPROMWriteMode.Continuous : EEPROMWriteMode.OneByte;
            _maskRom.IspFunciton = IspVm.Option;
            base.Save(filePath);
        }

        /// <summary>
        /// After the base builds its models, walks every NY8MicronPin and sets each location choice
        /// from the flag on that group's option-one pin. An enabled flag selects option one, and
        /// anything else selects option two. A group whose option-one pin is absent keeps its
        /// current option.
        /// </summary>
        protected override void CreateIoModelGroup(NY8MaskRom maskRom)
        {
            base.CreateIoModelGroup(maskRom);

            foreach (var pin in maskRom.Pins)
            {
                var ne6Pin = pin as NY8MicronPin;
                // Pins of any other type carry none of the flags read below, so they are skipped.
                if (ne6Pin == null)
                {
                    continue;
                }
                // The name is built in the same form as the pin constants, so it can be compared
                // with them directly.
                var pinName = $"{ConvertUtility.GetPortString(ne6Pin.Port)}.{ne6Pin.Feet}";
                if (pinName == Pwm1Pin1)
                {
                    Pwm1LocationVm.Option =
                        ne6Pin.PwmOutput == OptionSwitch.Enable ?
                        OptionSelect.OptionOne : OptionSelect.OptionTwo;
                }

                if (pinName == Pwm2Pin1)
                {
                    Pwm2LocationVm.Option =
                        ne6Pin.PwmOutput == OptionSwitch.Enable ?
                        OptionSelect.OptionOne : OptionSelect.OptionTwo;
                }

                if (pinName == Pwm3Pin1)
                {
                    Pwm3LocationVm.Option =
                        ne6Pin.PwmOutput == OptionSwitch.Enable ?
                        OptionSelect.OptionOne : OptionSelect.OptionTwo;
                }

                if (pinName == ExtVHRefPin1)
                {
                    ExtVHRefLocationVm.Option =
                        ne6Pin.ExVHRef == OptionSwitch.Enable ?
                        OptionSelect.OptionOne : OptionSelect.OptionTwo;
                }

                if (pinName == ExtInt0Pin1)
                {
                    ExtInt0LocationVm.Option =
                        ne6Pin.ExtIntInput == OptionSwitch.Enable ?
                        OptionSelect.OptionOne : OptionSelect.OptionTwo;
                }
                // IrPin1 and ExtInt1Pin1 are both PA.3. This single branch therefore sets INT1
                // from the external-interrupt flag and IR from the IR transmit flag.
                if (pinName == IrPin1)
                {
                    ExtInt1LocationVm.Option =
                        ne6Pin.ExtIntInput == OptionSwitch.Enable ?
                        OptionSelect.OptionOne : OptionSelect.OptionTwo;
                    IrLocationVm.Option =
                        ne6Pin.IrTx == OptionSwitch.Enable ?
                        OptionSelect.OptionOne : OptionSelect.OptionTwo;
                }

                if (pinName == ExtInt2Pin1)
                {
                    ExtInt2LocationVm.Option =
                        ne6Pin.ExtIntInput == OptionSwitch.Enable ?
                        OptionSelect.OptionOne : OptionSelect.OptionTwo;
                }

                if (pinName == ExtClkPin1)
                {
                    ExtClkLocationVm.Option =
                        ne6Pin.ExtClkInput == OptionSwitch.Enable ?
                        OptionSelect.OptionOne : OptionSelect.OptionTwo;
                }

            }

        }

        /// <summary>
        /// Runs per pin while the IO models load. It shows the ultra sink column only for pins that
        /// support it, and preselects Ultra when that pin's ultra flag is on.
        /// </summary>
        protected override void CustomLoadIoModel(IoModel model, NY8MicronPin pin, List<MicronPinFunction> functionList)
        {
            model.UltraDriveSinkVisibility = pin.Supports(MicronPinFunction.UltraDrive_Sink) ? Visibility.Visible : Visibility.Collapsed;
            if (pin.Supports(MicronPinFunction.UltraDrive_Sink) && pin.UltraSink == OptionSwitch.Enable)
            {
                model.SinkType = SinkType.Ultra;
            }

            // On PA.4, the INT0 option-one pin, small sink is disabled on every chip except
            // NY8A051H. The early return stops the last line from re-enabling it. Every other pin
            // always gets small sink enabled.
            if (model.PinName == ExtInt0Pin1)
            {
                if (_maskRom.Id != MaskRomId.NY8A051H)
                {
                    model.IsSmallSinkEnable = false;
                    return;
                }
            }
            model.IsSmallSinkEnable = true;
        }

        /// <summary>
        /// Does the inverse of CreateIoModelGroup, matching pins by port and pin number rather than
        /// by name. Every group except INT2 enables exactly one of its two pins and disables the
        /// other. INT2 writes only PA.5, so choosing its option two leaves no pin enabled for it.
        /// </summary>
        protected override void SaveIoModelGroup()
        {
            base.SaveIoModelGroup();
            foreach (var pin in _maskRom.Pins)
            {
                var ne6Pin = pin as NY8MicronPin;
                if (ne6Pin == null)
                {
                    continue;
                }

                if (ne6Pin.Port == MicronPort.PortB && ne6Pin.Feet == 4)
                {
                    ne6Pin.PwmOutput = Pwm1LocationVm.Option == OptionSelect.OptionOne ? OptionSwitch.Enable : OptionSwitch.Disable;
                }

                // PB.1 carries four groups: PWM1, IR and INT1 use it as option two, and VREFH uses
                // it as option one.
                if (ne6Pin.Port == MicronPort.PortB && ne6Pin.Feet == 1)
                {
                    ne6Pin.PwmOutput = Pwm1LocationVm.Option == OptionSelect.OptionTwo ? OptionSwitch.Enable : OptionSwitch.Disable;
                    ne6Pin.ExVHRef = ExtVHRefLocationVm.Option == OptionSelect.OptionOne ? OptionSwitch.Enable : OptionSwitch.Disable;
                    ne6Pin.ExtIntInput = ExtInt1LocationVm.Option == OptionSelect.OptionTwo ? OptionSwitch.Enable : OptionSwitch.Disable;
                    ne6Pin.IrTx = IrLocationVm.Option == OptionSelect.OptionTwo ? OptionSwitch.Enable : OptionSwitch.Disable;
                }

                // PB.5 is option one for PWM2 but option two for INT0, so the two flags follow
                // opposite selections.
                if (ne6Pin.Port == MicronPort.PortB && ne6Pin.Feet == 5)
                {
                    ne6Pin.PwmOutput = Pwm2LocationVm.Option == OptionSelect.OptionOne ? OptionSwitch.Enable : OptionSwitch.Disable;
                    ne6Pin.ExtIntInput = ExtInt0LocationVm.Option == OptionSelect.OptionTwo ? OptionSwitch.Enable : OptionSwitch.Disable;
                }

                if (ne6Pin.Port == MicronPort.PortB && ne6Pin.Feet == 3)
                {
                    ne6Pin.PwmOutput = Pwm2LocationVm.Option == OptionSelect.OptionTwo ? OptionSwitch.Enable : OptionSwitch.Disable;
                }


                if (ne6Pin.Port == MicronPort.PortA && ne6Pin.Feet == 7)
                {
                    ne6Pin.PwmOutput = Pwm3LocationVm.Option == OptionSelect.OptionOne ? OptionSwitch.Enable : OptionSwitch.Disable;
                }

                // PA.2 is option two for both PWM3 and EX_CKI1. These are the options that
                // IspStatusChanged locks while ISP is on.
                if (ne6Pin.Port == MicronPort.PortA && ne6Pin.Feet == 2)
                {
                    ne6Pin.PwmOutput = Pwm3LocationVm.Option == OptionSelect.OptionTwo ? OptionSwitch.Enable : OptionSwitch.Disable;
                    ne6Pin.ExtClkInput = ExtClkLocationVm.Option == OptionSelect.OptionTwo ? OptionSwitch.Enable : OptionSwitch.Disable;
                }

                if (ne6Pin.Port == MicronPort.PortA && ne6Pin.Feet == 0)
                {
                    ne6Pin.ExVHRef = ExtVHRefLocationVm.Option == OptionSelect.OptionTwo ? OptionSwitch.Enable : OptionSwitch.Disable;
                }

                if (ne6Pin.Port == MicronPort.PortA && ne6Pin.Feet == 4)
                {
                    ne6Pin.ExtIntInput = ExtInt0LocationVm.Option == OptionSelect.OptionOne ? OptionSwitch.Enable : OptionSwitch.Disable;
                }

                // PA.3 is option one for both INT1 and IR, matching the shared branch in
                // CreateIoModelGroup.
                if (ne6Pin.Port == MicronPort.PortA && ne6Pin.Feet == 3)
                {
                    ne6Pin.ExtIntInput = ExtInt1LocationVm.Option == OptionSelect.OptionOne ? OptionSwitch.Enable : OptionSwitch.Disable;
                    ne6Pin.IrTx  = IrLocationVm.Option == OptionSelect.OptionOne ? OptionSwitch.Enable : OptionSwitch.Disable;
                }

                if (ne6Pin.Port == MicronPort.PortA && ne6Pin.Feet == 5)
                {
                    ne6Pin.ExtIntInput = ExtInt2LocationVm.Option == OptionSelect.OptionOne ? OptionSwitch.Enable : OptionSwitch.Disable;
                }

                if (ne6Pin.Port == MicronPort.PortA && ne6Pin.Feet == 1)
                {
                    ne6Pin.ExtClkInput  = ExtClkLocationVm.Option == OptionSelect.OptionOne ? OptionSwitch.Enable : OptionSwitch.Disable;
                }
            }
        }

        /// <summary>
        /// Ultra sink is stored as Enable only when the pin supports it and the model selects
        /// Ultra. Every other case, including a Small selection, writes Disable.
        /// </summary>
        protected override void CustomSaveIoModel(IoModel model, NY8MicronPin pin)
        {
            pin.UltraSink = pin.Supports(MicronPinFunction.UltraDrive_Sink) && model.SinkType == SinkType.Ultra
                ? OptionSwitch.Enable
                : OptionSwitch.Disable;
        }

        /// <summary>
        /// Toggles the sink type when a grid cell is clicked. The column is recognised by the start
        /// of its header text, so renaming the Small or Ultra headers would stop these toggles.
        /// </summary>
        public override void OnCellChanged(DataGridCellInfo cellInfo)
        {
            base.OnCellChanged(cellInfo);
            var model = cellInfo.Item as IoModel;
            if (model == null)
            {
                return;
            }

            // A cell without a column has no header to test, so nothing else is done.
            if (cellInfo.Column == null) {
                return;
            }

            // Small switches between Small and None, but only when the pin's sink cell is shown,
            // the sink column is shown and the pin allows small sink. For example, a pin set to
            // Ultra becomes Small, because only a Small pin toggles back to None.
            if(cellInfo.Column.Header.ToString().StartsWith("Small"))
            {
                if (model.SinkVisibility != Visibility.Visible || SinkColumnVisibility != Visibility.Visible || !model.IsSmallSinkEnable)
                {
                    return;
                }

                model.SinkType = model.SinkType == SinkType.Small ? SinkType.None : SinkType.Small;
            }

            // Ultra toggles the same way and needs only the ultra column to be visible for this
            // pin. SinkType holds a single value, so choosing Ultra replaces Small and the other
            // way round.
            if (cellInfo.Column.Header.ToString().StartsWith("Ultra"))
            {
                if (model.UltraDriveSinkVisibility != Visibility.Visible)
                {
                    return;
                }
                model.SinkType = model.SinkType == SinkType.Ultra ? SinkType.None : SinkType.Ultra;
            }
        }

        /// <summary>
        /// Sync mode can be edited only when Timer0 uses an external source. Otherwise the control
        /// is disabled and the value is forced back to Enable.
        /// </summary>
        private void SetExCkiSyncModeStatus()
        {
            ExCkiSyncModeVm.IsEnable = Timer0SourceVm.Timer0Source == TimerSource.External;
            if (!ExCkiSyncModeVm.IsEnable)
            {
                ExCkiSyncModeVm.ExCkiSyncMode = OptionSwitch.Enable;
            }
        }

        /// <summary>
        /// Runs the base LVR update, then checks again whether the 2T instruction clock is allowed.
        /// The ISP LVR floor is applied after the base update, so that update cannot lower it.
        /// </summary>
        protected override void ChangeLvrVoltageStatus()
        {
            base.ChangeLvrVoltageStatus();
            OscFrequencyVm.Enable2T = Is2TEnable();
            // If 2T has become unavailable while it is selected, the instruction clock falls back
            // to 16T.
            if (!OscFrequencyVm.Enable2T && OscFrequencyVm.InstructionClock == InstructionClockSelection._2T)
            {
                OscFrequencyVm.InstructionClock = InstructionClockSelection._16T;
            }

            if (IspVm.Option == OptionSwitch.Enable)
            {
                FixLowestLVR_V24();
            }
        }

        /// <summary>
        /// Only NY8A052H restricts 2T. It refuses 2T when the high oscillator runs at the
        /// _131072Mhz setting, whether that comes from the IRC or from a crystal. For example,
        /// NY8A052H with HighOsc Crystal and HighCrystal _131072Mhz returns false. Any other chip
        /// always returns true.
        /// </summary>
        private bool Is2TEnable()
        {
            if (_maskRom.Id != MaskRomId.NY8A052H)
            {
                return true;
            }
            if (OscFrequencyVm.HighOsc == OscMode.Ircosc)
            {
                return OscFrequencyVm.HighIrcFreq != IrcFreq._131072Mhz;
            }

            // Reached only when the oscillator is not the IRC, so only a crystal at _131072Mhz
            // blocks 2T here.
            return OscFrequencyVm.HighOsc != OscMode.Crystal || OscFrequencyVm.HighCrystal != IrcFreq._131072Mhz;
        }

        /// <summary>
        /// Applies the ISP switch to every dependent control. With ISP on, it disables options and
        /// moves any current selection off them. With ISP off, it only enables those options again
        /// and does not restore earlier choices.
        /// </summary>
        private void IspStatusChanged()
        {
            foreach (var pin in _maskRom.Pins)
            {
                // Only pins that can act as a reset pin are changed. A pin with no matching IO
                // model is skipped.
                if (!pin.Supports(MicronPinFunction.Reset))
                {
                    continue;
                }
                var model = GetIoModelByPinName($"{ConvertUtility.GetPortString(pin.Port)}.{pin.Feet}");
                if (model == null)
                {
                    continue;
                }

                if (IspVm.Option == OptionSwitch.Enable)
                {
                    // With ISP on, no pin can be a reset pin. The choice is locked, and a pin
                    // already set to Reset falls back to Normal.
                    model.IsResetEnabled = false;
                    if (model.IoType == IoType.Reset)
                    {
                        model.IoType = IoType.Normal;
                    }
                    continue;
                }
                model.IsResetEnabled = true;
            }
            // The shortest startup time and the watchdog disable and interrupt options are offered
            // only while ISP is off.
            StartupTimeVm.IsLowestTimeEnabled = IspVm.Option== OptionSwitch.Disable;

            WatchDogVm.SupportWdtDisabled = IspVm.Option == OptionSwitch.Disable;
            WatchDogVm.SupportWdtInterrupt = IspVm.Option == OptionSwitch.Disable;

            // PA.2 and PA.3 lose analog input while ISP is on, and a selected analog input on
            // either pin is cleared.
            var ioModel = GetIoModelByPinName("PA.2");
            ioModel.IsAnalogInputEnabled = IspVm.Option == OptionSwitch.Disable;
            if (!ioModel.IsAnalogInputEnabled && ioModel.IsAnalogInput)
            {
                ioModel.IsAnalogInput = false;
            }

            ioModel = GetIoModelByPinName("PA.3");
            ioModel.IsAnalogInputEnabled = IspVm.Option == OptionSwitch.Disable;
            if (!ioModel.IsAnalogInputEnabled && ioModel.IsAnalogInput)
            {
                ioModel.IsAnalogInput = false;
            }


            // The locked options are IR and INT1 on PA.3 and PWM3 and EX_CKI1 on PA.2. These are
            // the same two pins whose analog input is cut above.
            IrLocationVm.OptionOneEnabled = IspVm.Option == OptionSwitch.Disable;
            
            Pwm3LocationVm.OptionTwoEnabled = IspVm.Option == OptionSwitch.Disable;

            ExtInt1LocationVm.OptionOneEnabled = IspVm.Option == OptionSwitch.Disable;
            
            ExtClkLocationVm.OptionTwoEnabled = IspVm.Option == OptionSwitch.Disable;
            
            // Moves each value off a choice that ISP forbids. The shortest startup time becomes
            // Base_1024, the watchdog is turned on, the ToggleBit1 event becomes IrqOutput, and
            // each location on PA.2 or PA.3 switches to its other pin.
            if (IspVm.Option == OptionSwitch.Enable)
            {
                if (StartupTimeVm.StartupTime == TimeBase.Base_100)
                {
                    StartupTimeVm.StartupTime = TimeBase.Base_1024;
                }

                if (WatchDogVm.IsWatchDogEnable == OptionSwitch.Disable)
                {
                    WatchDogVm.IsWatchDogEnable  = OptionSwitch.Enable;
                }

                if (WatchDogVm.WatchDogEvent == WdtEvent.ToggleBit1)
                {
                    WatchDogVm.WatchDogEvent = WdtEvent.IrqOutput;
                }

                if (IrLocationVm.Option == OptionSelect.OptionOne)
                {
                    IrLocationVm.Option = OptionSelect.OptionTwo;
                }

                if (Pwm3LocationVm.Option == OptionSelect.OptionTwo)
                {
                    Pwm3LocationVm.Option = OptionSelect.OptionOne;
                }

                if (ExtInt1LocationVm.Option == OptionSelect.OptionOne)
                {
                    ExtInt1LocationVm.Option = OptionSelect.OptionTwo;
                }

                if (ExtClkLocationVm.Option == OptionSelect.OptionTwo)
                {
                    ExtClkLocationVm.Option = OptionSelect.OptionOne;
                }
            }
        }

        /// <summary>
        /// Called only while ISP is on. It clears the first Index_V24 LVR enable flags and raises
        /// the selected voltage to at least V24. The less-than test compares the underlying values
        /// of the LvrVoltage enum.
        /// </summary>
        private void FixLowestLVR_V24()
        {
            var lvrStatus = LvrVm.GetLvrEnableStatus();
            for (var i = 0; i < Index_V24; ++i)
            {
                lvrStatus[i] = false;
            }
            // The changed flag array is passed back, so the LVR view model applies the cleared
            // entries.
            LvrVm.SetLvrEnable(lvrStatus);

            if (LvrVm.LvrVoltage < LvrVoltage.V24)
            {
                LvrVm.LvrVoltage = LvrVoltage.V24;
            }
        }
    }


}
