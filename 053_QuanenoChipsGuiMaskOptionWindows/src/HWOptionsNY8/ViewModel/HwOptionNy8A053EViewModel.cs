/*
 * Extends the A054D option page with pin choices for the buzzer and PWM1 to PWM4, a PWM resolution
 * switch, and Schmitt trigger settings. Load copies mask ROM values into these controls, and Save
 * copies them back before calling the base save. The buzzer and PWM1 choices come from two mask
 * ROM flags. PWM2 to PWM4 have no flag: their choice is read from the PwmOutput of one pin and
 * written back to both pins of the pair. Changes to the Schmitt setting are mirrored into the PB
 * trigger-level control.
 */
namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel
{
    using System.Linq;
    using System.Windows;

    using Common;
    using Common.ViewModel;
    using Microns;
    using Model;
    using Quaneno.Core;
    using UserControls;

    public class HwOptionNy8A053EViewModel : HwOptionNy8A054DViewModel
    {
        #region Private Constant

        /// <summary>
        /// In each header and pin pair, the selector shows Pin1 as Item1 and Pin2 as Item2.
        /// </summary>
        private const string BuzzerIoHeader = "Buzzer Output Pin";
        private const string BuzzerIoPin1 = "PB.7";
        private const string BuzzerIoPin2 = "PB.2";

        private const string Pwm1IoHeader = "PWM1 Output Pin";
        private const string Pwm1IoPin1 = "PB.6";
        private const string Pwm1IoPin2 = "PB.2";

        private const string Pwm2IoHeader = "PWM2 Output Pin";
        /// <summary>
        /// The PWM2 to PWM4 Pin1 strings are compared with names built as port and foot joined by a
        /// dot, so they must keep that form.
        /// </summary>
        private const string Pwm2IoPin1 = "PA.1";
        private const string Pwm2IoPin2 = "PA.0";

        private const string Pwm3IoHeader = "PWM3 Output Pin";
        private const string Pwm3IoPin1 = "PB.1";
        private const string Pwm3IoPin2 = "PA.3";

        private const string Pwm4IoHeader = "PWM4 Output Pin";
        private const string Pwm4IoPin1 = "PB.0";
        private const string Pwm4IoPin2 = "PA.2";

        private const string TimerBitModeHeader = "PWM Resolution";
        /// <summary>
        /// Option one maps to Timer10BitMode On and option two to Off.
        /// </summary>
        private const string TimerBitModeOption1 = "10-bit";
        private const string TimerBitModeOption2 = "8-bit";

        #endregion

        #region Property

        public PwmIoOptionViewModel BuzzerIoVm => _buzzerIoVm;

        public CustomTwoOptionViewModel TimerBitModeVm => _timerBitModeVm;

        #endregion

        #region Private

        /// <summary>
        /// Replaces the header on the external clock sync control; Load assigns it after base.Load
        /// so the base text does not win.
        /// </summary>
        private string ExCkiHeader = "EX__CKI to Inst. Clock";
        private readonly PwmIoOptionViewModel _buzzerIoVm = new PwmIoOptionViewModel();
        private readonly CustomTwoOptionViewModel _timerBitModeVm = new CustomTwoOptionViewModel();

        #endregion

        public HwOptionNy8A053EViewModel(IMicronMaskRom maskRom, MaskOptionWindowConfig config, bool isEngineerMode = false, bool isQuanenoEngineerMode = false)
            : base(maskRom, config, isEngineerMode, isQuanenoEngineerMode)
        {
        }

        protected override void Load(string filePath)
        {
            var maskRom = _maskRom;
            base.Load(filePath);
            SetExCkiSyncModeStatus();
            ExCkiSyncModeVm.ExCkiHeader = ExCkiHeader;
            // Hooks the Schmitt change so SchmitChanged copies the new value to the PB
            // trigger-level control.
            TriggerLevelVm.SchmitChangedAction = SchmitChanged;
            TriggerLevelVm.SchmitVisibility = Visibility.Visible;
            TriggerLevelVm.Schmit = maskRom.Schmit;
            TriggerLevelVm.PortText = string.Empty;
            TriggerLevelVm.MarginVIH = new Thickness(5);
            TriggerLevelVm.MarginVIL = new Thickness(5);
            TriggerLevelVm.MarginSchmit = new Thickness(10, 5, 5, 5);
            BuzzerIoVm.ControlVisibility = Visibility.Visible;
            BuzzerIoVm.PwmIoHeader = BuzzerIoHeader;
            BuzzerIoVm.Item1Text = BuzzerIoPin1;
            BuzzerIoVm.Item2Text = BuzzerIoPin2;
            Pwm1IoVm.ControlVisibility = Visibility.Visible;
            Pwm1IoVm.PwmIoHeader = Pwm1IoHeader;
            Pwm1IoVm.Item1Text = Pwm1IoPin1;
            Pwm1IoVm.Item2Text = Pwm1IoPin2;
            Pwm2IoVm.ControlVisibility = Visibility.Visible;
            Pwm2IoVm.PwmIoHeader = Pwm2IoHeader;
            Pwm2IoVm.Item1Text = Pwm2IoPin1;
            Pwm2IoVm.Item2Text = Pwm2IoPin2;
            Pwm3IoVm.ControlVisibility = Visibility.Visible;
            Pwm3IoVm.PwmIoHeader = Pwm3IoHeader;
            Pwm3IoVm.Item1Text = Pwm3IoPin1;
            Pwm3IoVm.Item2Text = Pwm3IoPin2;
            Pwm4IoVm.ControlVisibility = Visibility.Visible;
            Pwm4IoVm.PwmIoHeader = Pwm4IoHeader;
            Pwm4IoVm.Item1Text = Pwm4IoPin1;
            Pwm4IoVm.Item2Text = Pwm4IoPin2;
            TimerBitModeVm.ControlVisibility = Visibility.Visible;
            TimerBitModeVm.HeaderText = TimerBitModeHeader;
            TimerBitModeVm.OptionOneText = TimerBitModeOption1;
            TimerBitModeVm.OptionTwoText = TimerBitModeOption2;
            TimerBitModeVm.DefaultOption = OptionSelect.OptionOne;
            // Timer10BitMode Off selects 8-bit; any other value selects 10-bit.
            TimerBitModeVm.Option = maskRom.Timer10BitMode == OptionSwitch.Off ? OptionSelect.OptionTwo : OptionSelect.OptionOne;
            // Runs the layout again now that every control above has its text and visibility set.
            LayoutChange();
        }

        protected override void Save(string filePath)
        {
            // Written before base.Save so the values are in the mask ROM when the base writes the
            // file.
            _maskRom.Schmit = TriggerLevelVm.Schmit;
            _maskRom.Timer10BitMode = TimerBitModeVm.Option == OptionSelect.OptionTwo ? OptionSwitch.Off : OptionSwitch.On;
            base.Save(filePath);
        }

        protected override void CreateIoModelGroup(NY8MaskRom maskRom)
        {
            base.CreateIoModelGroup(maskRom);
            // BuzzerAtPb2 On selects PB.2 (Item2); any other value selects PB.7, and PWM1 follows
            // PwmAtPb2 in the same way.
            BuzzerIoVm.PwmIoOption = maskRom.BuzzerAtPb2 == OptionSwitch.On ? ItemSelectOption.Item2 : ItemSelectOption.Item1;
            Pwm1IoVm.PwmIoOption = maskRom.PwmAtPb2 == OptionSwitch.On ? ItemSelectOption.Item2 : ItemSelectOption.Item1;
            // Pins that are not NY8MicronPin are skipped. For PWM2 to PWM4 the Pin1 pin decides:
            // PwmOutput On selects Pin1, any other value selects Pin2.
            foreach (var micronPin in maskRom.Pins)
            {
                var pin = micronPin as NY8MicronPin;
                if (pin == null)
                {
                    continue;
                }

                // For PortA foot 1 the name matches "PA.1" only if GetPortString returns the same
                // port prefix the constants use.
                var pinName = string.Format("{0}.{1}", ConvertUtility.GetPortString(pin.Port), pin.Feet);
                if (pinName == Pwm2IoPin1)
                {
                    Pwm2IoVm.PwmIoOption = pin.PwmOutput == OptionSwitch.On ? ItemSelectOption.Item1 : ItemSelectOption.Item2;
                }

                if (pinName == Pwm3IoPin1)
                {
                    Pwm3IoVm.PwmIoOption = pin.PwmOutput == OptionSwitch.On ? ItemSelectOption.Item1 : ItemSelectOption.Item2;
                }

                if (pinName == Pwm4IoPin1)
                {
                    Pwm4IoVm.PwmIoOption = pin.PwmOutput == OptionSwitch.On ? ItemSelectOption.Item1 : ItemSelectOption.Item2;
                }
            }
        }

        protected override void SaveIoModelGroup()
        {
            // The base save runs first, so the flags and PwmOutput values set below overwrite
            // anything it wrote for these pins.
            base.SaveIoModelGroup();
            _maskRom.PwmAtPb2 = Pwm1IoVm.PwmIoOption == ItemSelectOption.Item2 ? OptionSwitch.On : OptionSwitch.Off;
            _maskRom.BuzzerAtPb2 = BuzzerIoVm.PwmIoOption == ItemSelectOption.Item2 ? OptionSwitch.On : OptionSwitch.Off;
            foreach (var pin in _maskRom.Pins.Select(x => x as NY8MicronPin).Where(x => x != null))
            {
                // PB.2 gets PwmOutput On only when a grid row named "PB.2" has IoType Pwm. If
                // several rows match, the last one decides; if none matches, the pin keeps its
                // value.
                if (pin.Port == MicronPort.PortB && pin.Feet == 2)
                {
                    foreach (var item in IoModelGroup)
                    {
                        if (item.PinName == BuzzerIoPin2)
                        {
                            pin.PwmOutput = item.IoType == IoType.Pwm ? OptionSwitch.On : OptionSwitch.Off;
                        }
                    }
                }

                // Each PWM2 to PWM4 pair writes both of its pins, so exactly one pin of the pair
                // is On. For example, PWM2 on Item1 gives PA.1 On and PA.0 Off.
                if (pin.Port == MicronPort.PortA && pin.Feet == 1)
                {
                    pin.PwmOutput = Pwm2IoVm.PwmIoOption == ItemSelectOption.Item1 ? OptionSwitch.On : OptionSwitch.Off;
                }

                if (pin.Port == MicronPort.PortA && pin.Feet == 0)
                {
                    pin.PwmOutput = Pwm2IoVm.PwmIoOption == ItemSelectOption.Item2 ? OptionSwitch.On : OptionSwitch.Off;
                }

                if (pin.Port == MicronPort.PortB && pin.Feet == 1)
                {
                    pin.PwmOutput = Pwm3IoVm.PwmIoOption == ItemSelectOption.Item1 ? OptionSwitch.On : OptionSwitch.Off;
                }

                if (pin.Port == MicronPort.PortA && pin.Feet == 3)
                {
                    pin.PwmOutput = Pwm3IoVm.PwmIoOption == ItemSelectOption.Item2 ? OptionSwitch.On : OptionSwitch.Off;
                }

                if (pin.Port == MicronPort.PortB && pin.Feet == 0)
                {
                    pin.PwmOutput = Pwm4IoVm.PwmIoOption == ItemSelectOption.Item1 ? OptionSwitch.On : OptionSwitch.Off;
                }

                if (pin.Port == MicronPort.PortA && pin.Feet == 2)
                {
                    pin.PwmOutput = Pwm4IoVm.PwmIoOption == ItemSelectOption.Item2 ? OptionSwitch.On : OptionSwitch.Off;
                }
            }
        }

        private void SchmitChanged()
        {
            // Keeps the PB trigger-level control equal to the main Schmitt setting after every
            // change.
            PbTriggerLevelVm.Schmit = TriggerLevelVm.Schmit;
        }

        protected override void GetInternalTimerSourceText()
        {
            base.GetInternalTimerSourceText();
            // Runs after the base has set its texts, so this external clock label replaces the one
            // the base assigned.
            Timer0SourceVm.ExCkiText = ExCkiText;
        }
    }
}
