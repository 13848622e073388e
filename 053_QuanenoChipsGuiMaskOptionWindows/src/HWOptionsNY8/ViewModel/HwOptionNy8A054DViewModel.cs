/*
 * Holds the editable state of a mask-option window built on HwOptionNy8ViewModelBase, adding
 * panels for external clock sync, power-on clock, read-IO source, 32K crystal speed-up, PA and PB
 * input trigger levels, five PWM output pin choices and the INT1 input pin. Load runs the base
 * load, copies values from the NY8MaskRom into these sub-view-models, sets their labels and then
 * calls LayoutChange to show them. Save writes them back into the mask ROM and then calls the base
 * save. PWM pin choices live on the pins themselves: CreateIoModelGroup reads them into two-item
 * selections, and SaveIoModelGroup writes each selection to both pins of its pair. Hook overrides
 * refresh labels when the oscillator or Timer0 source changes and force disabled options to fixed
 * values.
 */
using System.Collections.Generic;
using System.Windows;
using Quaneno.Chips.Gui.MaskOptionWindows.Common;
using Quaneno.Chips.Gui.MaskOptionWindows.Common.ViewModel;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel.UserControls;
using Quaneno.Chips.Gui.Microns;
using Quaneno.Core;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel
{
    public class HwOptionNy8A054DViewModel : HwOptionNy8ViewModelBase
    {
        /// <summary>
        /// Label that GetInternalTimerSourceText gives Timer0SourceVm for the external clock input.
        /// </summary>
        private string ExCki0Text = "EX__CKI0";
        private string ExCki0Header = "EX__CKI0 to Inst. Clock";
        /// <summary>
        /// Each two-choice panel takes a header and two pin labels, and the first label is the
        /// default or "Item1" pin.
        /// </summary>
        private const string Int1InputPinHeader = "INT1 Input Pin";
        private const string Int1InputPin1 = "PB.1";
        private const string Int1InputPin2 = "PA.2";

        private const int Pb1Index = 9;

        /// <summary>
        /// Each PWM channel can drive one of two pins. Pin1 is shown as Item1 and is also the name
        /// CreateIoModelGroup matches against pins.
        /// </summary>
        private const string Pwm1IoHeader = "PWM1 Output Pin";
        private const string Pwm1IoPin1 = "PA.4";
        private const string Pwm1IoPin2 = "PB.3";

        private const string Pwm2IoHeader = "PWM2 Output Pin";
        private const string Pwm2IoPin1 = "PA.0";
        private const string Pwm2IoPin2 = "PB.2";

        private const string Pwm3IoHeader = "PWM3 Output Pin";
        private const string Pwm3IoPin1 = "PB.4";
        private const string Pwm3IoPin2 = "PA.3";

        private const string Pwm4IoHeader = "PWM4 Output Pin";
        private const string Pwm4IoPin1 = "PB.5";
        private const string Pwm4IoPin2 = "PA.2";

        private const string Pwm5IoHeader = "PWM5 Output Pin";
        private const string Pwm5IoPin1 = "PB.0";
        private const string Pwm5IoPin2 = "PA.1";

        /// <summary>
        /// Each sub-view-model is created once and exposed read-only, so bindings keep the same
        /// instance across Load and Save.
        /// </summary>
        private readonly ExCkiSyncModeViewModel _exCkiSyncModeVm = new ExCkiSyncModeViewModel();

        public ExCkiSyncModeViewModel ExCkiSyncModeVm => _exCkiSyncModeVm;

        private readonly PowerOnClockViewModel _startupClockVm = new PowerOnClockViewModel();
        public PowerOnClockViewModel StartupClockVm => _startupClockVm;

        private readonly ReadIoSourceViewModel _readIoSourceVm = new ReadIoSourceViewModel();
        public ReadIoSourceViewModel ReadIoSourceVm => _readIoSourceVm;

        private readonly Xtl32SpeedUpViewModel _xtl32SpeedUpVm = new Xtl32SpeedUpViewModel();
        public Xtl32SpeedUpViewModel Xtl32SpeedUpVm => _xtl32SpeedUpVm;

        /// <summary>
        /// Two instances of the same trigger-level type are used, one for port A and one for port
        /// B. Load gives them different port labels and mask ROM fields.
        /// </summary>
        private readonly InputVoltageLevelOptionViewModel _triggerLevelVm = new InputVoltageLevelOptionViewModel();
        public InputVoltageLevelOptionViewModel TriggerLevelVm => _triggerLevelVm;

        private readonly InputVoltageLevelOptionViewModel _pbTriggerLevelVm = new InputVoltageLevelOptionViewModel();
        public InputVoltageLevelOptionViewModel PbTriggerLevelVm => _pbTriggerLevelVm;

		private readonly PwmIoOptionViewModel _pwm1IoVm = new PwmIoOptionViewModel();
        public PwmIoOptionViewModel Pwm1IoVm => _pwm1IoVm;
        private readonly PwmIoOptionViewModel _pwm2IoVm = new PwmIoOptionViewModel();
        public PwmIoOptionViewModel Pwm2IoVm => _pwm2IoVm;
        private readonly PwmIoOptionViewModel _pwm3IoVm = new PwmIoOptionViewModel();
        public PwmIoOptionViewModel Pwm3IoVm => _pwm3IoVm;
        private readonly PwmIoOptionViewModel _pwm4IoVm = new PwmIoOptionViewModel();
        public PwmIoOptionViewModel Pwm4IoVm => _pwm4IoVm;
        private readonly PwmIoOptionViewModel _pwm5IoVm = new PwmIoOptionViewModel();
        public PwmIoOptionViewModel Pwm5IoVm => _pwm5IoVm;

        private readonly CustomTwoOptionViewModel _int1InputPinVm = new CustomTwoOptionViewModel();
        public CustomTwoOptionViewModel Int1InputPinVm => _int1InputPinVm;

        /// <summary>
        /// Each visibility setter returns early on an equal value, so PropertyChanged is raised
        /// only on a real change.
        /// </summary>
        private Visibility _timer0BorderVisibility;
        public Visibility Timer0BorderVisibility
        {
            get { return _timer0BorderVisibility; }
            set
            {
                if (_timer0BorderVisibility == value)
                {
                    return;
                }
                _timer0BorderVisibility = value;
                RaisePropertyChanged("Timer0BorderVisibility");
            }
        }

        private Visibility _timer0SourceVisibility;
        public Visibility Timer0SourceVisibility
        {
            get { return _timer0SourceVisibility; }
            set
            {
                if (_timer0SourceVisibility == value)
                {
                    return;
                }
                _timer0SourceVisibility = value;
                RaisePropertyChanged("Timer0SourceVisibility");
            }
        }

        private Visibility _pwmOptionColumnVisibility;
        public Visibility PwmOptionColumnVisibility
        {
            get { return _pwmOptionColumnVisibility; }
            set
            {
                if (_pwmOptionColumnVisibility == value)
                {
                    return;
                }
                _pwmOptionColumnVisibility = value;
                RaisePropertyChanged("PwmOptionColumnVisibility");
            }
        }

        private Visibility _engineerControlVisibility;
		public Visibility EngineerControlVisibility
        {
            get { return _engineerControlVisibility; }
            set
            {
                if (_engineerControlVisibility == value)
                {
                    return;
                }
                _engineerControlVisibility = value;
                RaisePropertyChanged("EngineerControlVisibility");
            }
        }
        /// <summary>
        /// Passes both mode flags to the base. Load reads IsQuanenoEngineerMode from there to
        /// decide whether the engineering controls are shown.
        /// </summary>
        public HwOptionNy8A054DViewModel(IMicronMaskRom maskRom, MaskOptionWindowConfig config, bool isEngineerMode = false , bool isQuanenoEngineerMode = false)
            : base(maskRom, config, isEngineerMode, isQuanenoEngineerMode)
        {
        }

        protected override void Load(string filePath)
        {
            // Reads chip-specific fields through the NY8MaskRom view of the mask ROM held by the
            // base.
            var mr = _maskRom as NY8MaskRom;
            // base.Load runs first, and every value below is read from mr after it returns.
            base.Load(filePath);
            SetExCkiSyncModeStatus();
            // Registers the sync-mode check as Timer0SourceVm's change callback, so each later
            // Timer0 source change enables or disables the sync option again.
            Timer0SourceVm.Timer0SourceChangedAction = SetExCkiSyncModeStatus;
            ExCkiSyncModeVm.ExCkiSyncMode = mr.ExCkiSyncMode;
            ExCkiSyncModeVm.ExCkiHeader = ExCki0Header;
            StartupClockVm.PowerOnClock = mr.PowerOnClock;
            // Frequency labels are built from the loaded oscillator settings.
            // GetInternalTimerSourceText and ChangeLvrVoltageStatus refresh them later.
            StartupClockVm.HighFreqText = GetHighFrequencyString(mr.HighOsc);
            StartupClockVm.LowFreqText = GetLowFrequencyString(mr.LowOsc);
            ReadIoSourceVm.ReadIoSource = mr.ReadIoSource;
            Xtl32SpeedUpVm.Xtl32SpeedUp = mr.Xtl32KSpeedUp;
            TriggerLevelVm.VIH = mr.InputVoltageHighLevel;
            TriggerLevelVm.VIL = mr.InputVoltageLowLevel;
            TriggerLevelVm.PortText = "PA ";
            // The VIH field gets a left margin of 10 and VIL a uniform 5, for both PA and PB.
            TriggerLevelVm.MarginVIH = new Thickness(10, 5, 5, 5);
            TriggerLevelVm.MarginVIL = new Thickness(5, 5, 5, 5);
            PbTriggerLevelVm.VIH = mr.InputVoltagePbHighLevel;
            PbTriggerLevelVm.VIL = mr.InputVoltagePbLowLevel;
            PbTriggerLevelVm.PortText = "PB ";
            PbTriggerLevelVm.MarginVIH = new Thickness(10, 5, 5, 5);
            PbTriggerLevelVm.MarginVIL = new Thickness(5, 5, 5, 5);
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
            Pwm3IoVm.Item2Text = "PA.3";
            Pwm4IoVm.ControlVisibility = Visibility.Visible;
            Pwm4IoVm.PwmIoHeader = Pwm4IoHeader;
            Pwm4IoVm.Item1Text = Pwm4IoPin1;
            Pwm4IoVm.Item2Text = "PA.2";
            Pwm5IoVm.ControlVisibility = Visibility.Visible;
            Pwm5IoVm.PwmIoHeader = Pwm5IoHeader;
            Pwm5IoVm.Item1Text = Pwm5IoPin1;
            Pwm5IoVm.Item2Text = Pwm5IoPin2;
            Int1InputPinVm.HeaderText = Int1InputPinHeader;
            Int1InputPinVm.OptionOneText = Int1InputPin1;
            Int1InputPinVm.OptionTwoText = Int1InputPin2;
            // The mask ROM flag On becomes option value 1 and any other value becomes 2. Save maps
            // OptionOne back to On and everything else to Off.
            Int1InputPinVm.Option = (OptionSelect)((mr.Int1AtPb1 == OptionSwitch.On) ? 1 : 2);
            Int1InputPinVm.DefaultOption = OptionSelect.OptionOne;
            // The extra engineering controls are shown only in Quaneno engineer mode. The base
            // engineer mode alone does not show them.
            EngineerControlVisibility = IsQuanenoEngineerMode ? Visibility.Visible : Visibility.Collapsed;
            // Runs last, after all values and labels are set, so the controls appear already
            // filled.
            LayoutChange();
        }

        /// <summary>
        /// Unconditionally enables the IR current and noise filter options and shows every
        /// chip-specific panel and the PWM column. It sets no option values.
        /// </summary>
        protected override void LayoutChange()
        {
            IrCurrentVm.IsEnable = true;
            NoiseFilterVm.IsEnable = true;
            StartupTimeVm.LowTimeVisibility = Visibility.Visible;
            ExCkiSyncModeVm.ControlVisibility = Visibility.Visible;
            StartupClockVm.ControlVisibility = Visibility.Visible;
            ReadIoSourceVm.ControlVisibility = Visibility.Visible;
            Xtl32SpeedUpVm.ControlVisibility = Visibility.Visible;
            Timer0BorderVisibility = Visibility.Visible;
            TriggerLevelVm.ControlVisibility = Visibility.Visible;
            PbTriggerLevelVm.ControlVisibility = Visibility.Visible;
            PwmOptionColumnVisibility = Visibility.Visible;
        }

        /// <summary>
        /// Copies each sub-view-model value into the mask ROM before base.Save is called, so these
        /// fields are already assigned when the base save runs.
        /// </summary>
        protected override void Save(string filePath)
        {
            _maskRom.ExCkiSyncMode = ExCkiSyncModeVm.ExCkiSyncMode;
            _maskRom.PowerOnClock = StartupClockVm.PowerOnClock;
            _maskRom.ReadIoSource = ReadIoSourceVm.ReadIoSource;
            _maskRom.Xtl32KSpeedUp = Xtl32SpeedUpVm.Xtl32SpeedUp;
            _maskRom.InputVoltageHighLevel = TriggerLevelVm.VIH;
            _maskRom.InputVoltageLowLevel = TriggerLevelVm.VIL;
            _maskRom.InputVoltagePbHighLevel = PbTriggerLevelVm.VIH;
            _maskRom.InputVoltagePbLowLevel = PbTriggerLevelVm.VIL;
            // OptionOne (the PB.1 label) stores On. Any other selection stores Off.
            _maskRom.Int1AtPb1 = Int1InputPinVm.Option == OptionSelect.OptionOne ? OptionSwitch.On : OptionSwitch.Off;
            base.Save(filePath);
        }

        /// <summary>
        /// Runs the base IO grouping first, then sets each PWM channel's selection from the
        /// PwmOutput of the pin named by its Pin1 constant.
        /// </summary>
        protected override void CreateIoModelGroup(NY8MaskRom maskRom)
        {
            base.CreateIoModelGroup(maskRom);
            // Pins that are not NY8MicronPin are skipped. A channel whose Pin1 is not found keeps
            // its previous selection.
            foreach (var pin in maskRom.Pins)
            {
                var p = pin as NY8MicronPin;
                if(p == null) continue;
                // The name is the port string, a dot and the pin number. For example, a port
                // string "PA" with Feet 4 gives "PA.4", which matches Pwm1IoPin1.
                var pinName = $"{ConvertUtility.GetPortString(p.Port)}.{p.Feet}";
                if (pinName == Pwm1IoPin1)
                {
                    // Item1 is chosen only when the Pin1 pin has PwmOutput On. Off on that pin
                    // selects Item2, the alternate pin.
                    Pwm1IoVm.PwmIoOption = p.PwmOutput == OptionSwitch.On ? ItemSelectOption.Item1 : ItemSelectOption.Item2;
                }
                if (pinName == Pwm2IoPin1)
                {
                    Pwm2IoVm.PwmIoOption = p.PwmOutput == OptionSwitch.On ? ItemSelectOption.Item1 : ItemSelectOption.Item2;
                }
                if (pinName == Pwm3IoPin1)
                {
                    Pwm3IoVm.PwmIoOption = p.PwmOutput == OptionSwitch.On ? ItemSelectOption.Item1 : ItemSelectOption.Item2;
                }
                if (pinName == Pwm4IoPin1)
                {
                    Pwm4IoVm.PwmIoOption = p.PwmOutput == OptionSwitch.On ? ItemSelectOption.Item1 : ItemSelectOption.Item2;
                }
                if (pinName == Pwm5IoPin1)
                {
                    Pwm5IoVm.PwmIoOption = p.PwmOutput == OptionSwitch.On ? ItemSelectOption.Item1 : ItemSelectOption.Item2;
                }
            }
        }

        /// <summary>
        /// Runs the base save first, then writes PwmOutput on the two pins of each PWM channel from
        /// that channel's selection.
        /// </summary>
        protected override void SaveIoModelGroup()
        {
            base.SaveIoModelGroup();
            foreach (var pin in _maskRom.Pins)
            {
                var p = pin as NY8MicronPin;
                if(p == null) continue;
                // The first pin of each pair is set On when the selection compares equal to 0, and
                // its partner is set On when the selection is Item2. Any other selection sets both
                // pins Off.
                if (p.Port == MicronPort.Port0 && p.Feet == 4)
                {
                    p.PwmOutput = Pwm1IoVm.PwmIoOption == 0 ? OptionSwitch.On : OptionSwitch.Off;
                }

                if (p.Port == MicronPort.Port1 && p.Feet == 3)
                {
                    // Port1 pin 3 is the partner of Port0 pin 4 for PWM1, following the same
                    // pairing as the PwmOutputPinMapping table.
                    p.PwmOutput = Pwm1IoVm.PwmIoOption == ItemSelectOption.Item2 ? OptionSwitch.On : OptionSwitch.Off;
                }
                if (p.Port == MicronPort.Port0 && p.Feet == 0)
                {
                    p.PwmOutput = Pwm2IoVm.PwmIoOption == 0 ? OptionSwitch.On : OptionSwitch.Off;
                }

                if (p.Port == MicronPort.Port1 && p.Feet == 2)
                {
                    p.PwmOutput = Pwm2IoVm.PwmIoOption == ItemSelectOption.Item2 ? OptionSwitch.On : OptionSwitch.Off;
                }
                // PWM3 and PWM4 use a Port1 pin as their first pin and a Port0 pin as the partner,
                // the reverse of the PWM1 and PWM2 layout.
                if (p.Port == MicronPort.Port1 && p.Feet == 4)
                {
                    p.PwmOutput = Pwm3IoVm.PwmIoOption == 0 ? OptionSwitch.On : OptionSwitch.Off;
                }

                if (p.Port == MicronPort.Port0 && p.Feet == 3)
                {
                    p.PwmOutput = Pwm3IoVm.PwmIoOption == ItemSelectOption.Item2 ? OptionSwitch.On : OptionSwitch.Off;
                }
                if (p.Port == MicronPort.Port1 && p.Feet == 5)
                {
                    p.PwmOutput = Pwm4IoVm.PwmIoOption == 0 ? OptionSwitch.On : OptionSwitch.Off;
                }

                if (p.Port == MicronPort.Port0 && p.Feet == 2)
                {
                    p.PwmOutput = Pwm4IoVm.PwmIoOption == ItemSelectOption.Item2 ? OptionSwitch.On : OptionSwitch.Off;
                }
                // PWM5 pairs Port1 pin 0 with Port0 pin 1.
                if (p.Port == MicronPort.Port1 && p.Feet == 0)
                {
                    p.PwmOutput = Pwm5IoVm.PwmIoOption == 0 ? OptionSwitch.On : OptionSwitch.Off;
                }

                if (p.Port == MicronPort.Port0 && p.Feet == 1)
                {
                    p.PwmOutput = Pwm5IoVm.PwmIoOption == ItemSelectOption.Item2 ? OptionSwitch.On : OptionSwitch.Off;
                }
            }
        }

        /// <summary>
        /// Called by the base as a hook. It refreshes the low-frequency text and the Timer0
        /// internal source label from the current low oscillator.
        /// </summary>
        protected override void GetInternalTimerSourceText()
        {
            StartupClockVm.LowFreqText = GetLowFrequencyString(OscFrequencyVm.LowOsc);
            // An internal LRC low oscillator gives "I__LRC", and any other low oscillator mode
            // gives "E__LXT".
            Timer0SourceVm.InternalSourceText = OscFrequencyVm.LowOsc == OscMode.InternalLrc ? "I__LRC" : "E__LXT";
            Timer0SourceVm.ExCkiText = ExCki0Text;
            // Visibility and the speed-up state are re-evaluated here because both depend on the
            // low oscillator just read.
            SetInstClockVisibility();
            SetXtlSpeedUpStatus();
        }

        /// <summary>
        /// Refreshes the high-frequency text before the base handles the LVR voltage change, so the
        /// power-on clock label follows the new high oscillator.
        /// </summary>
        protected override void ChangeLvrVoltageStatus()
        {
            StartupClockVm.HighFreqText = GetHighFrequencyString(OscFrequencyVm.HighOsc);
            base.ChangeLvrVoltageStatus();
        }

        /// <summary>
        /// Speed-up can be chosen only with an external crystal as the low oscillator. In any other
        /// mode it is disabled and forced Off, so a hidden On cannot be saved.
        /// </summary>
        private void SetXtlSpeedUpStatus()
        {
            Xtl32SpeedUpVm.IsEnable = OscFrequencyVm.LowOsc == OscMode.ExternalXtal;
            if (!Xtl32SpeedUpVm.IsEnable)
            {
                Xtl32SpeedUpVm.Xtl32SpeedUp = OptionSwitch.Off;
            }
        }

        /// <summary>
        /// Sync mode can be changed only while Timer0 takes its clock from ExCki0. Otherwise it is
        /// disabled and forced to On.
        /// </summary>
        protected void SetExCkiSyncModeStatus()
        {
            ExCkiSyncModeVm.IsEnable = Timer0SourceVm.Timer0Source == TimerSource.ExCki0;
            // Load calls this before copying the mask ROM sync value, so at load time the stored
            // value replaces the forced On. Later Timer0 changes apply it again.
            if (!ExCkiSyncModeVm.IsEnable)
            {
                ExCkiSyncModeVm.ExCkiSyncMode = OptionSwitch.On;
            }
        }

        /// <summary>
        /// Symmetric pin pairs. Each key maps to its partner and the partner maps back, for example
        /// "PA.4" to "PB.3" and "PB.3" to "PA.4". The four pairs match the pin pairs of PWM1 to
        /// PWM4.
        /// </summary>
        private static readonly Dictionary<string, string> PwmOutputPinMapping = new Dictionary<string, string>
        {
            { "PA.4", "PB.3" },
            { "PB.3", "PA.4" },
            { "PA.0", "PB.2" },
            { "PB.2", "PA.0" },
            { "PA.3", "PB.4" },
            { "PB.4", "PA.3" },
            { "PA.2", "PB.5" },
            { "PB.5", "PA.2" }
        };
    }
}
