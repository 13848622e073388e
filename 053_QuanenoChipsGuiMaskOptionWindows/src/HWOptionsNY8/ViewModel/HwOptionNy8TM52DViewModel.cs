/*
 * Mask-option view model for one NY8 chip variant, built on the A056A view model it extends. Load
 * reads settings from the NY8MaskRom held in `_maskRom` into sub-view-models, lays out the LVR
 * grid and input trigger-level panels, and, for one device id only, sets up pin-relocation choices
 * for PWM1/buzzer, PWM2, PWM3, INT and EX_CKI plus touch anti-interference. CreateIoModelGroup
 * turns per-pin flags in the ROM into those relocation choices and into the IO type of the
 * PWM1/buzzer pin. SaveIoModelGroup writes the choices back onto the PB pins, and Save copies
 * panel values into the ROM before calling base.Save. Both the IO models (looked up by pin names
 * such as "PB.2") and the ROM are state shared with the base class.
 */
using System.Collections.Generic;
using System.Windows;
using Quaneno.Core;
using Quaneno.Chips.Gui.MaskOptionWindows.Common;
using Quaneno.Chips.Gui.MaskOptionWindows.Common.ViewModel;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.Model;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel.UserControls;
using Quaneno.Chips.Gui.Microns;
using Quaneno.Chips.Gui.Service;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel
{
    public class HwOptionNy8TM52DViewModel : HwOptionNy8A056AViewModel
    { 
        private const string ExCkiHeader = "EX__CKI to Inst. Clock";
        private const string PcPullHighStrengthText = "PC Pull-High Resistor";
        private const string Pwm1HeaderText = "PWM1 / Buzzer Output Pin";
        private const string Pwm2HeaderText = "PWM2 Output Pin";
        private const string Pwm3HeaderText = "IR / PWM3 Output Pin";
        private const string Int0HeaderText = "INT Input Pin";
        private const string ExCki0HeaderText = "EX__CKI Input Pin";
        private const string AntiInterferenceHeaderText = "Touch Anti-Interference";
        /// <summary>
        /// Backing field for NY8TM53DOptionsVisibility; Load resets it to Collapsed on every load
        /// and shows it only for the matching device id.
        /// </summary>
        private Visibility _ny8TM53DOptionsVisibility;
        /// <summary>
        /// Each pin list holds the label for OptionOne at index 0 and for OptionTwo at index 1, so
        /// Pwm1 OptionTwo means PB.7. The lists are static and shared by all instances.
        /// </summary>
        private static List<string> _pwm1Pins = new List<string> { "PB.2", "PB.7" };
        private static List<string> _pwm2Pins = new List<string> { "PB.0", "PB.6" };
        private static List<string> _pwm3Pins = new List<string>{"PB.1", "PB.3"};
        private static List<string> _int0Pins = new List<string>{"PB.0", "PB.6"};
        private static List<string> _excki0Pins = new List<string> { "PB.2", "PB.5" };

        public Visibility NY8TM53DOptionsVisibility
        {
            get { return _ny8TM53DOptionsVisibility; }
            set
            {
                // Returning early on an equal value avoids raising PropertyChanged when nothing
                // changed.
                if(_ny8TM53DOptionsVisibility == value)
                    return;
                _ny8TM53DOptionsVisibility = value;
                RaisePropertyChanged("NY8TM53DOptionsVisibility");
            }
        }
        public PullHighResistorViewModel PcPullHighVm { get; } = new PullHighResistorViewModel();
        public InputVoltageLevelOptionViewModel TriggerLevelVm { get; } = new InputVoltageLevelOptionViewModel();
        public InputVoltageLevelOptionViewModel PbTriggerLevelVm { get; } = new InputVoltageLevelOptionViewModel();
        public CustomTwoOptionViewModel Pwm1LocationVm { get; set; } = new CustomTwoOptionViewModel();
        public CustomTwoOptionViewModel Pwm2LocationVm { get; set; } = new CustomTwoOptionViewModel();
        public CustomTwoOptionViewModel Pwm3LocationVm { get; set; } = new CustomTwoOptionViewModel();
        public CustomTwoOptionViewModel Int0LocationVm { get; set; } = new CustomTwoOptionViewModel();
        public CustomTwoOptionViewModel ExtClkLocationVm { get; set; } = new CustomTwoOptionViewModel();
        public EnableDisableViewModel AntiInterferenceVm { get; set; } = new EnableDisableViewModel();
        public HwOptionNy8TM52DViewModel(IMicronMaskRom maskRom, MaskOptionWindowConfig config,
            bool isEngineerMode = false, bool isQuanenoEngineerMode = false)
            : base(maskRom, config, isEngineerMode, isQuanenoEngineerMode)
        {
        }

        protected override void Load(string filePath)
        {
            // A direct cast, so a mask ROM of another type throws InvalidCastException here,
            // before base.Load runs.
            var romDevice = (NY8MaskRom)_maskRom;
            base.Load(filePath);
            // Runs right after base.Load so the sync-mode panel reflects the Timer0 source that
            // was just loaded.
            SetExCkiSyncModeStatus();
            // Lays out the LVR options as 5 columns by 2 rows, with the always-on entry at column
            // 0, row 1.
            LvrVm.LvrColumnNum = 5;
            LvrVm.LvrRowNum = 2;
            LvrVm.AlwaysOnColumn = 0;
            LvrVm.AlwaysOnRow = 1;
            LvrVm.HaltModeOptionVisibility = Visibility.Visible;

            PullHighR val;
            // If the ROM has no PC entry, PcPullHighVm keeps its initial strength.
            if (romDevice.PinsPhr.TryGetValue(MicronPort.PC, out val))
            {
                PcPullHighVm.PullHighStrength = val;
            }

            PcPullHighVm.GroupHeaderText = PcPullHighStrengthText;
            TriggerLevelVm.VIH = romDevice.InputVoltageHighLevel;
            TriggerLevelVm.VIL = romDevice.InputVoltageLowLevel;
            TriggerLevelVm.PortText = "PA ";
            TriggerLevelVm.MarginVIH = new Thickness(10, 5, 5, 5);
            TriggerLevelVm.MarginVIL = new Thickness(5, 5, 5, 5);
            PbTriggerLevelVm.VIH = romDevice.InputVoltagePbHighLevel;
            PbTriggerLevelVm.VIL = romDevice.InputVoltagePbLowLevel;
            PbTriggerLevelVm.PortText = "PB ";
            PbTriggerLevelVm.MarginVIH = new Thickness(10, 5, 5, 5);
            PbTriggerLevelVm.MarginVIL = new Thickness(5, 5, 5, 5);

            StartupTimeVm.LowestTimeTitle = "300 us";
            LvrVm.Lvr33Visibility = Visibility.Collapsed;
            LvrVm.Lvr34Visibility = Visibility.Visible;

            // These assignments come after the ones above, so the last values win: PortText ends
            // as "" and the VIH margin as 5 rather than 10, now that a Schmitt column is shown
            // first with the 10 left margin.
            TriggerLevelVm.SchmitVisibility = Visibility.Visible;
            TriggerLevelVm.Schmit = romDevice.Schmit;
            TriggerLevelVm.VIH = romDevice.InputVoltageHighLevel;
            TriggerLevelVm.VIL = romDevice.InputVoltageLowLevel;
            TriggerLevelVm.PortText = "";
            TriggerLevelVm.MarginSchmit = new Thickness(10, 5, 5, 5);
            TriggerLevelVm.MarginVIH = new Thickness(5, 5, 5, 5);
            TriggerLevelVm.MarginVIL = new Thickness(5, 5, 5, 5);

            // Collapsed is the default for every other device; only the id checked below shows the
            // extra options and switches LVR visibility from the 3.4 entry to the 3.3 entry.
            NY8TM53DOptionsVisibility = Visibility.Collapsed;
            if ((int)romDevice.Id == 33028)
            {
                NY8TM53DOptionsVisibility = Visibility.Visible;
                LvrVm.Lvr33Visibility = Visibility.Visible;
                LvrVm.Lvr34Visibility = Visibility.Collapsed;
                LvrVm.Lvr42Enable = false;
                Timer0SourceVm.ExCkiText = ExCkiText;
                ExCkiSyncModeVm.ExCkiHeader = ExCkiHeader;
                
                Pwm1LocationVm.HeaderText = Pwm1HeaderText;
                Pwm1LocationVm.OptionOneText = _pwm1Pins[0];
                Pwm1LocationVm.OptionTwoText = _pwm1Pins[1];
                // The ROM stores only whether PWM sits on PB.2, so a Disable value maps to PB.7
                // (OptionTwo) and any other value maps to PB.2. Save applies the inverse mapping.
                Pwm1LocationVm.Option = romDevice.PwmAtPb2 == OptionSwitch.Disable
                    ? OptionSelect.OptionTwo
                    : OptionSelect.OptionOne;
                Pwm1LocationVm.DefaultOption = OptionSelect.OptionOne;
                // When the user switches PWM1 location, Pwm1BuzzerChanged runs and resets both
                // pins' IO types. The load-time call below passes false, so the types read from
                // the ROM are kept.
                Pwm1LocationVm.OptionChangedAction = Pwm1BuzzerChanged;
                
                ChangePwm1BuzzerLocation(false);
                
                Pwm2LocationVm.HeaderText = Pwm2HeaderText;
                Pwm2LocationVm.OptionOneText = _pwm2Pins[0];
                Pwm2LocationVm.OptionTwoText = _pwm2Pins[1];
                // Option for Pwm2, Pwm3, Int0 and ExtClk is not set here. CreateIoModelGroup
                // derives it from the pin flags.
                Pwm2LocationVm.DefaultOption = OptionSelect.OptionOne;
                
                Pwm3LocationVm.HeaderText = Pwm3HeaderText;
                Pwm3LocationVm.OptionOneText = _pwm3Pins[0];
                Pwm3LocationVm.OptionTwoText = _pwm3Pins[1];
                Pwm3LocationVm.DefaultOption = OptionSelect.OptionTwo;

                Int0LocationVm.HeaderText = Int0HeaderText;
                Int0LocationVm.OptionOneText = _int0Pins[0];
                Int0LocationVm.OptionTwoText = _int0Pins[1];
                Int0LocationVm.DefaultOption = OptionSelect.OptionOne;

                ExtClkLocationVm.HeaderText = ExCki0HeaderText;
                ExtClkLocationVm.OptionOneText = _excki0Pins[0];
                ExtClkLocationVm.OptionTwoText = _excki0Pins[1];
                ExtClkLocationVm.DefaultOption = OptionSelect.OptionOne;

                AntiInterferenceVm.HeaderText = AntiInterferenceHeaderText;
                AntiInterferenceVm.Option = romDevice.TouchAntiInterference;
                AntiInterferenceVm.DefaultOption = OptionSwitch.Enable;
            }
            
            // Runs last, after every visibility and option above has been assigned.
            LayoutChange();
        }

        protected override void Save(string filePath)
        {
            // Copies panel values back regardless of device id, so the relocation and
            // anti-interference values are written even when their panels were collapsed.
            _maskRom.Schmit = TriggerLevelVm.Schmit;
            _maskRom.InputVoltageHighLevel = TriggerLevelVm.VIH;
            _maskRom.InputVoltageLowLevel = TriggerLevelVm.VIL;
            // Inverse of the Load mapping: OptionTwo (PB.7) stores Disable and OptionOne (PB.2)
            // stores Enable.
            _maskRom.PwmAtPb2 = Pwm1LocationVm.Option == OptionSelect.OptionTwo
                ?OptionSwitch.Disable
                :OptionSwitch.Enable;
            _maskRom.TouchAntiInterference = AntiInterferenceVm.Option;
            
            // Removing first means Add never meets an existing PC entry.
            _maskRom.PinsPhr.Remove(MicronPort.PC);
            _maskRom.PinsPhr.Add(MicronPort.PC, PcPullHighVm.PullHighStrength);
            _maskRom.InputVoltageHighLevel = TriggerLevelVm.VIH;
            _maskRom.InputVoltageLowLevel = TriggerLevelVm.VIL;
            _maskRom.InputVoltagePbHighLevel = PbTriggerLevelVm.VIH;
            _maskRom.InputVoltagePbLowLevel = PbTriggerLevelVm.VIL;
            // Called last so the base save sees the ROM fields updated above.
            base.Save(filePath);
        }

        protected override void CreateIoModelGroup(NY8MaskRom maskRom)
        {
            base.CreateIoModelGroup(maskRom);
            // The PWM1/buzzer pin is PB.7 when PwmAtPb2 is Disable and PB.2 otherwise. Only that
            // one pin gets its IO type set in this loop.
            var sdioPinName = maskRom.PwmAtPb2 == OptionSwitch.Disable ? "PB.7" : "PB.2";
            foreach (var micronPin in maskRom.Pins)
            {
                var pin = micronPin as NY8MicronPin;
                if (pin != null)
                {
                    // Builds a name such as "PB.7" from port and pin number so it can be compared
                    // with the literal pin names used here.
                    var pinName = string.Format("{0}.{1}",
                        ConvertUtility.GetPortString(pin.Port), pin.Feet);
                    if (pinName == sdioPinName)
                    {

                        var ioModel = GetIoModelByPinName(pinName);
                        // PWM is checked before buzzer, so a pin with both flags enabled is shown
                        // as PWM.
                        if (pin.PwmOutput == OptionSwitch.Enable)
                        {
                            ioModel.IoType = IoType.Pwm;
                        }
                        else if (pin.BuzzerOutput == OptionSwitch.Enable)
                        {
                            ioModel.IoType = IoType.Buzzer;
                        }
                        else
                        {
                            ioModel.IoType = IoType.Normal;
                        }
                    }

                    // PWM enabled on this pin selects OptionOne, matching SaveIoModelGroup, which
                    // writes OptionOne onto PB.1.
                    if (pinName == Pb1Text) 
                    {
                        Pwm3LocationVm.Option = pin.PwmOutput == OptionSwitch.Enable
                            ? OptionSelect.OptionOne
                            : OptionSelect.OptionTwo;
                    }
                    // Only the second location is read for each pair. For example, PB.5 with
                    // ExtClkInput Enable gives OptionTwo; otherwise OptionOne (PB.2) is assumed
                    // without checking PB.2.
                    if (pinName == "PB.5")
                    {
                        ExtClkLocationVm.Option = pin.ExtClkInput == OptionSwitch.Enable
                            ? OptionSelect.OptionTwo
                            : OptionSelect.OptionOne;
                    }
                    // PB.6 decides both PWM2 and INT: each flag that is enabled there selects
                    // OptionTwo for its own option, independently of the other.
                    if (pinName == "PB.6")
                    {
                        Pwm2LocationVm.Option = pin.PwmOutput == OptionSwitch.Enable
                           ? OptionSelect.OptionTwo
                           : OptionSelect.OptionOne;
                        Int0LocationVm.Option =pin.ExtIntInput == OptionSwitch.Enable
                           ? OptionSelect.OptionTwo
                           : OptionSelect.OptionOne;
                    }
                }
            }
        }

        protected override void SaveIoModelGroup()
        {
            base.SaveIoModelGroup();
            // Maps the PWM1 choice to a PB pin number: OptionTwo gives 7 (PB.7) and OptionOne
            // gives 2 (PB.2).
            var sdioFeet = Pwm1LocationVm.Option == OptionSelect.OptionTwo ? 7 : 2; // 7 => PB.7
            foreach (var micronPin in _maskRom.Pins)
            {
                var pin = micronPin as NY8MicronPin;
                if (pin != null)
                {
                    // Only the pin at the selected PWM1 location gets its PWM and buzzer flags
                    // from its IO model here. The other candidate pin's flags are left as they
                    // are.
                    if (pin.Port == MicronPort.PB && pin.Feet == sdioFeet)
                    {
                        var pinName = string.Format("{0}.{1}",
                            ConvertUtility.GetPortString(pin.Port), pin.Feet);
                        var ioModel = GetIoModelByPinName(pinName);
                        pin.PwmOutput = ioModel.IoType == IoType.Pwm ? OptionSwitch.Enable : OptionSwitch.Disable;
                        pin.BuzzerOutput = ioModel.IoType == IoType.Buzzer ? OptionSwitch.Enable : OptionSwitch.Disable;
                    }

                    // Each pin pair receives complementary values, so exactly one pin of the pair
                    // is enabled. For example, Pwm2 OptionOne sets PwmOutput Enable on PB.0 and
                    // Disable on PB.6.
                    if (pin.Port == MicronPort.PB && pin.Feet == 0) // PB.0
                    {
                        pin.PwmOutput = Pwm2LocationVm.Option == OptionSelect.OptionOne ? OptionSwitch.Enable : OptionSwitch.Disable;
                        pin.ExtIntInput = Int0LocationVm.Option == OptionSelect.OptionOne ? OptionSwitch.Enable : OptionSwitch.Disable;
                    }

                    if (pin.Port == MicronPort.PB && pin.Feet == 1) // PB.1
                    {
                        pin.PwmOutput = Pwm3LocationVm.Option == OptionSelect.OptionOne ? OptionSwitch.Enable : OptionSwitch.Disable;
                    }

                    // EX_CKI input goes to PB.2 for OptionOne and to PB.5 for OptionTwo. This
                    // matches CreateIoModelGroup, which reads PB.5.
                    if (pin.Port == MicronPort.PB && pin.Feet == 2) // PB.2
                    {
                        pin.ExtClkInput = ExtClkLocationVm.Option == OptionSelect.OptionOne ? OptionSwitch.Enable : OptionSwitch.Disable;
                    }

                    if (pin.Port == MicronPort.PB && pin.Feet == 3) // PB.3
                    {
                        pin.PwmOutput = Pwm3LocationVm.Option == OptionSelect.OptionTwo ? OptionSwitch.Enable : OptionSwitch.Disable;
                    }

                    if (pin.Port == MicronPort.PB && pin.Feet == 5) // PB.5
                    {
                        pin.ExtClkInput = ExtClkLocationVm.Option == OptionSelect.OptionTwo ? OptionSwitch.Enable : OptionSwitch.Disable;
                    }

                    if (pin.Port == MicronPort.PB && pin.Feet == 6) // PB.6
                    {
                        pin.PwmOutput = Pwm2LocationVm.Option == OptionSelect.OptionTwo ? OptionSwitch.Enable : OptionSwitch.Disable;
                        pin.ExtIntInput = Int0LocationVm.Option == OptionSelect.OptionTwo ? OptionSwitch.Enable : OptionSwitch.Disable;
                    }
                }
            }
        }

        protected override void Ok()
        {
            // Either halt-mode-off LVR setting shows a warning built from message keys. The
            // warning does not stop base.Ok from running.
            if (LvrVm.LvrSetting == LvrSettingWithHaltMode.OperationOnHaltModeOff
                || LvrVm.LvrSetting == LvrSettingWithHaltMode.RegisterControlHaltModeOff)
            {
                var msgOptionString = MessageService.GetMessageString("W0009");
                var captionString = MessageService.GetMessageString("M0000");
                MessageService.ShowWarning(msgOptionString, captionString);
            }
            
            base.Ok();
        }

        private void Pwm1BuzzerChanged()
        {
            // Passes true so a location change from the UI clears any PWM or buzzer type on both
            // candidate pins.
            ChangePwm1BuzzerLocation(true);
        }

        /// <summary>
        /// Shows the buzzer and PWM choices only on the pin that matches the current PWM1 location
        /// and hides them on the other pin. When restoreValueToDefault is true, both pins are set
        /// to Normal so a type chosen on the old pin does not remain. If Option is neither value,
        /// nothing changes.
        /// </summary>
        private void ChangePwm1BuzzerLocation(bool restoreValueToDefault)
        {
            var pb2Model = GetIoModelByPinName("PB.2");
            var pb7Model = GetIoModelByPinName("PB.7");
            if (Pwm1LocationVm.Option == OptionSelect.OptionTwo)
            {
                pb2Model.BuzzerVisibility = Visibility.Collapsed;
                pb2Model.PwmVisibility = Visibility.Collapsed;
                pb7Model.BuzzerVisibility = Visibility.Visible;
                pb7Model.PwmVisibility = Visibility.Visible;
                if (restoreValueToDefault)
                {
                    pb2Model.IoType = IoType.Normal;
                    pb7Model.IoType = IoType.Normal;
                }
            }
            else if (Pwm1LocationVm.Option == OptionSelect.OptionOne)
            {
                pb7Model.BuzzerVisibility = Visibility.Collapsed;
                pb7Model.PwmVisibility = Visibility.Collapsed;
                pb2Model.BuzzerVisibility = Visibility.Visible;
                pb2Model.PwmVisibility = Visibility.Visible;
                if (restoreValueToDefault)
                {
                    pb7Model.IoType = IoType.Normal;
                    pb2Model.IoType = IoType.Normal;
                }
            }
        }

        private void SetExCkiSyncModeStatus()
        {
            // Sync mode is editable only when Timer0 counts the external clock. Otherwise it is
            // forced to Enable, so a disabled panel never holds a Disable value.
            ExCkiSyncModeVm.IsEnable = Timer0SourceVm.Timer0Source == TimerSource.ExtClk;
            if (!ExCkiSyncModeVm.IsEnable)
                ExCkiSyncModeVm.ExCkiSyncMode = OptionSwitch.Enable;
        }
    }
}
