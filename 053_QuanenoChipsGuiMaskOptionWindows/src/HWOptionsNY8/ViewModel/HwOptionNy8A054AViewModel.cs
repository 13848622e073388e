/*
 * Backs a chip mask-option window: it copies settings from an NY8MaskRom into child view models
 * for display and writes them back on save. Load fills the children, wires the Timer0 source
 * callback and then calls LayoutChange to show this variant's controls. CreateIoModelGroup and
 * SaveIoModelGroup turn the per-pin PwmOutput flags into one two-pin choice per PWM channel, and
 * back again. SetExCkiSyncModeStatus and SetXtlSpeedUpStatus disable an option when its clock
 * setting does not apply and force it to a fixed value, so the value saved matches the clock
 * configuration.
 */
using System.Collections.Generic;
using System.Windows;
using Quaneno.Chips.Gui.MaskOptionWindows.Common;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.Model;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel.UserControls;
using Quaneno.Chips.Gui.Microns;
using Quaneno.Core;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel
{
    public class HwOptionNy8A054AViewModel : HwOptionNy8ViewModelBase
    {
        /// <summary>
        /// Child view models are built once by field initializers, so they exist before the base
        /// constructor runs. They are exposed only through getters for binding; Load fills them and
        /// Save reads them back.
        /// </summary>
        private readonly PullHighResistorViewModel _paPullHighVm = new PullHighResistorViewModel();
        private readonly PullHighResistorViewModel _pbPullHighVm = new PullHighResistorViewModel();
        private readonly ExCkiSyncModeViewModel _exCkiSyncModeVm = new ExCkiSyncModeViewModel();
        private readonly PowerOnClockViewModel _startupClockVm = new PowerOnClockViewModel();
        private readonly ReadIoSourceViewModel _readIoSourceVm = new ReadIoSourceViewModel();
        private readonly Xtl32SpeedUpViewModel _xtl32SpeedUpVm = new Xtl32SpeedUpViewModel();
        private readonly InputVoltageLevelOptionViewModel _triggerLevelVm = new InputVoltageLevelOptionViewModel();
        /// <summary>
        /// Port B has its own trigger-level instance, so the PA and PB levels are edited and saved
        /// separately.
        /// </summary>
        private readonly InputVoltageLevelOptionViewModel _pbTriggerLevelVm = new InputVoltageLevelOptionViewModel();
        /// <summary>
        /// Each of the five PWM channels can drive one of two pins; the pin texts are set in Load
        /// and the choice in CreateIoModelGroup.
        /// </summary>
        private readonly PwmIoOptionViewModel _pwm1IoVm = new PwmIoOptionViewModel();
        private readonly PwmIoOptionViewModel _pwm2IoVm = new PwmIoOptionViewModel();
        private readonly PwmIoOptionViewModel _pwm3IoVm = new PwmIoOptionViewModel();
        private readonly PwmIoOptionViewModel _pwm4IoVm = new PwmIoOptionViewModel();
        private readonly PwmIoOptionViewModel _pwm5IoVm = new PwmIoOptionViewModel();
        /// <summary>
        /// Visibility flags for parts of the layout that are not owned by a child view model;
        /// LayoutChange sets two of them.
        /// </summary>
        private Visibility _timer0BorderVisibility;
        private Visibility _timer0SourceVisibility;
        private Visibility _pwmOptionColumnVisibility;

        #region <<---Properties--->>

        public PullHighResistorViewModel PaPullHighVm
        {
            get { return _paPullHighVm; }
        }

        public PullHighResistorViewModel PbPullHighVm
        {
            get { return _pbPullHighVm; }
        }

        public ExCkiSyncModeViewModel ExCkiSyncModeVm
        {
            get { return _exCkiSyncModeVm; }
        }

        public PowerOnClockViewModel StartupClockVm
        {
            get { return _startupClockVm; }
        }

        public ReadIoSourceViewModel ReadIoSourceVm
        {
            get { return _readIoSourceVm; }
        }

        public Xtl32SpeedUpViewModel Xtl32SpeedUpVm
        {
            get { return _xtl32SpeedUpVm; }
        }

        public InputVoltageLevelOptionViewModel TriggerLevelVm
        {
            get { return _triggerLevelVm; }
        }

        public InputVoltageLevelOptionViewModel PbTriggerLevelVm
        {
            get { return _pbTriggerLevelVm; }
        }

        public PwmIoOptionViewModel Pwm1IoVm
        {
            get { return _pwm1IoVm; }
        }

        public PwmIoOptionViewModel Pwm2IoVm
        {
            get { return _pwm2IoVm; }
        }

        public PwmIoOptionViewModel Pwm3IoVm
        {
            get { return _pwm3IoVm; }
        }

        public PwmIoOptionViewModel Pwm4IoVm
        {
            get { return _pwm4IoVm; }
        }

        public PwmIoOptionViewModel Pwm5IoVm
        {
            get { return _pwm5IoVm; }
        }

        /// <summary>
        /// The setter returns early when the value is unchanged, so bindings get a change
        /// notification only on a real change.
        /// </summary>
        public Visibility Timer0BorderVisibility
        {
            get { return _timer0BorderVisibility; }
            set
            {
                if (_timer0BorderVisibility == value) return;
                _timer0BorderVisibility = value;
                RaisePropertyChanged("Timer0BorderVisibility");
            }
        }

        /// <summary>
        /// Uses the same equality guard as Timer0BorderVisibility before raising the notification.
        /// </summary>
        public Visibility Timer0SourceVisibility
        {
            get { return _timer0SourceVisibility; }
            set
            {
                if (_timer0SourceVisibility == value) return;
                _timer0SourceVisibility = value;
                RaisePropertyChanged("Timer0SourceVisibility");
            }
        }

        /// <summary>
        /// Uses the same equality guard; LayoutChange sets it to Visible.
        /// </summary>
        public Visibility PwmOptionColumnVisibility
        {
            get { return _pwmOptionColumnVisibility; }
            set
            {
                if (_pwmOptionColumnVisibility == value) return;
                _pwmOptionColumnVisibility = value;
                RaisePropertyChanged("PwmOptionColumnVisibility");
            }
        }

        #endregion

        /// <summary>
        /// These labels and pin texts are shown in the window. The PWM pin texts also serve as
        /// lookup keys: CreateIoModelGroup compares formatted pin names against the Item1 texts.
        /// </summary>
        private const string ExCki0Text = "EX__CKI0";
        private const string PaPullHighStrengthText = "PA Pull-High Resistor";
        private const string PbPullHighStrengthText = "PB Pull-High Resistor";
        private const string ExCki0Header = "EX__CKI0 to Inst. Clock";
        /// <summary>
        /// Index into IoModelGroup of the entry whose sink setting IrCurrentChanged controls.
        /// </summary>
        private const int Pb1Index = 9;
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
        /// Does no setup of its own: everything goes to the base, and the child view models are
        /// already built by their field initializers.
        /// </summary>
        public HwOptionNy8A054AViewModel(IMicronMaskRom maskRom, MaskOptionWindowConfig config,
            bool isEngineerMode = false, bool isQuanenoEngineerMode = false)
            : base(maskRom, config, isEngineerMode, isQuanenoEngineerMode)
        {
        }

        #region <<---Utility--->>

        /// <summary>
        /// Assumes _maskRom is an NY8MaskRom; with any other type the as cast gives null, and the
        /// first member read at the ExCkiSyncMode line throws.
        /// </summary>
        protected override void Load(string filePath)
        {
            var maskRom = _maskRom as NY8MaskRom;
            base.Load(filePath);
            // Sets the sync option's enabled state from the timer source as it stands after
            // base.Load. Registering the callback on the next line keeps it in step with later
            // timer-source changes.
            SetExCkiSyncModeStatus();
            Timer0SourceVm.Timer0SourceChangedAction = SetExCkiSyncModeStatus;
            ExCkiSyncModeVm.ExCkiSyncMode = maskRom.ExCkiSyncMode;
            ExCkiSyncModeVm.ExCkiHeader = ExCki0Header;
            StartupClockVm.PowerOnClock = maskRom.PowerOnClock;
            // The frequency labels are built from the stored oscillators here.
            // GetInternalTimerSourceText and ChangeLvrVoltageStatus rebuild them when the
            // oscillator selection changes.
            StartupClockVm.HighFreqText = GetHighFrequencyString(maskRom.HighOsc);
            StartupClockVm.LowFreqText = GetLowFrequencyString(maskRom.LowOsc);
            ReadIoSourceVm.ReadIoSource = maskRom.ReadIoSource;
            Xtl32SpeedUpVm.Xtl32SpeedUp = maskRom.Xtl32KSpeedUp;
            TriggerLevelVm.VIH = maskRom.InputVoltageHighLevel;
            TriggerLevelVm.VIL = maskRom.InputVoltageLowLevel;
            // The port labels keep a trailing space. The PA and PB rows use different left
            // margins: PA's VIH gets 10 while PB's fields get 0.
            TriggerLevelVm.PortText = "PA ";
            TriggerLevelVm.MarginVIH = new Thickness(10, 5, 5, 5);
            TriggerLevelVm.MarginVIL = new Thickness(5);
            PbTriggerLevelVm.VIH = maskRom.InputVoltagePbHighLevel;
            PbTriggerLevelVm.VIL = maskRom.InputVoltagePbLowLevel;
            PbTriggerLevelVm.PortText = "PB ";
            PbTriggerLevelVm.MarginVIH = new Thickness(0, 5, 5, 5);
            PbTriggerLevelVm.MarginVIL = new Thickness(0, 5, 5, 5);
            PullHighR paPhr;
            // A pull-high strength is copied only when the map has an entry for the port;
            // otherwise the child keeps its current value. Save later writes an entry for the port
            // in either case.
            if (maskRom.PinsPhr.TryGetValue(MicronPort.PortA, out paPhr))
            {
                PaPullHighVm.PullHighStrength = paPhr;
            }
            PaPullHighVm.GroupHeaderText = PaPullHighStrengthText;
            PullHighR pbPhr;
            if (maskRom.PinsPhr.TryGetValue(MicronPort.PortB, out pbPhr))
            {
                PbPullHighVm.PullHighStrength = pbPhr;
            }
            PbPullHighVm.GroupHeaderText = PbPullHighStrengthText;
            // Only the visibility and texts of the PWM controls are set here; each channel's
            // selected pin is read from the pins in CreateIoModelGroup.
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
            Pwm5IoVm.ControlVisibility = Visibility.Visible;
            Pwm5IoVm.PwmIoHeader = Pwm5IoHeader;
            Pwm5IoVm.Item1Text = Pwm5IoPin1;
            Pwm5IoVm.Item2Text = Pwm5IoPin2;
            
            // Runs last so the layout is applied after every child has been filled.
            LayoutChange();
        }

        /// <summary>
        /// Enables and shows every optional control this variant has; nothing is hidden here.
        /// </summary>
        protected override void LayoutChange()
        {
            IrCurrentVm.IsEnable = true;
            NoiseFilterVm.IsEnable = true;
            PaPullHighVm.ControlVisibility = Visibility.Visible;
            PbPullHighVm.ControlVisibility = Visibility.Visible;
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
        /// With small IR current the entry at Pb1Index gets its sink option enabled. With any other
        /// value the sink is forced to Large and locked, so the user cannot pick another type.
        /// </summary>
        protected override void IrCurrentChanged()
        {
            if (IrCurrentVm.IrCurrent == PwmCurrent.Small)
            {
                IoModelGroup[Pb1Index].IsSinkEnable = true;
                return;
            }
            IoModelGroup[Pb1Index].SinkType = SinkType.Large;
            IoModelGroup[Pb1Index].IsSinkEnable = false;
        }

        /// <summary>
        /// Each port's pull-high entry is removed before Add, so Add only ever inserts a fresh key
        /// for PortA and PortB whether or not one was present.
        /// </summary>
        protected override void Save(string filePath)
        {
            _maskRom.PinsPhr.Remove(MicronPort.PortA);
            _maskRom.PinsPhr.Add(MicronPort.PortA, PaPullHighVm.PullHighStrength);
            _maskRom.PinsPhr.Remove(MicronPort.PortB);
            _maskRom.PinsPhr.Add(MicronPort.PortB, PbPullHighVm.PullHighStrength);
            // The scalar options are copied into the mask ROM before base.Save is called, so the
            // base save runs with the edited values.
            _maskRom.ExCkiSyncMode = ExCkiSyncModeVm.ExCkiSyncMode;
            _maskRom.PowerOnClock = StartupClockVm.PowerOnClock;
            _maskRom.ReadIoSource = ReadIoSourceVm.ReadIoSource;
            _maskRom.Xtl32KSpeedUp = Xtl32SpeedUpVm.Xtl32SpeedUp;
            _maskRom.InputVoltageHighLevel = TriggerLevelVm.VIH;
            _maskRom.InputVoltageLowLevel = TriggerLevelVm.VIL;
            _maskRom.InputVoltagePbHighLevel = PbTriggerLevelVm.VIH;
            _maskRom.InputVoltagePbLowLevel = PbTriggerLevelVm.VIL;
            base.Save(filePath);
        }

        /// <summary>
        /// Runs the base build first, then derives each PWM channel's choice from the pins. Only
        /// each channel's Item1 pin is checked: if PA.4 has PwmOutput Enable, PWM1 selects Item1
        /// (PA.4), and otherwise Item2 (PB.3). If no pin matches a channel, that channel keeps its
        /// previous choice.
        /// </summary>
        protected override void CreateIoModelGroup(NY8MaskRom maskRom)
        {
            base.CreateIoModelGroup(maskRom);
            foreach (var outputPin in maskRom.Pins)
            {
                var nyPin = outputPin as NY8MicronPin;
                // Pins that are not NY8MicronPin carry no PWM flag and are skipped.
                if (nyPin == null) continue;
                // The name is the port string, a dot and the pin number; it must match the Item1
                // texts exactly for a channel to be set.
                string outputPinName = string.Format("{0}.{1}", ConvertUtility.GetPortString(nyPin.Port), nyPin.Feet);
                if (outputPinName == Pwm1IoPin1)
                {
                    Pwm1IoVm.PwmIoOption = nyPin.PwmOutput == OptionSwitch.Enable
                        ? ItemSelectOption.Item1
                        : ItemSelectOption.Item2;
                }
                if (outputPinName == Pwm2IoPin1)
                {
                    Pwm2IoVm.PwmIoOption = nyPin.PwmOutput == OptionSwitch.Enable
                        ? ItemSelectOption.Item1
                        : ItemSelectOption.Item2;
                }
                if (outputPinName == Pwm3IoPin1)
                {
                    Pwm3IoVm.PwmIoOption = nyPin.PwmOutput == OptionSwitch.Enable
                        ? ItemSelectOption.Item1
                        : ItemSelectOption.Item2;
                }
                if (outputPinName == Pwm4IoPin1)
                {
                    Pwm4IoVm.PwmIoOption = nyPin.PwmOutput == OptionSwitch.Enable
                        ? ItemSelectOption.Item1
                        : ItemSelectOption.Item2;
                }
                if (outputPinName == Pwm5IoPin1)
                {
                    Pwm5IoVm.PwmIoOption = nyPin.PwmOutput == OptionSwitch.Enable
                        ? ItemSelectOption.Item1
                        : ItemSelectOption.Item2;
                }
            }
        }

        /// <summary>
        /// Runs the base save first, so these PwmOutput writes come after it. For each channel the
        /// two pins get opposite flags: with PWM3 on Item2, PA.3 becomes Enable and PB.4 Disable.
        /// </summary>
        protected override void SaveIoModelGroup()
        {
            base.SaveIoModelGroup();
            foreach (var outputPin in _maskRom.Pins)
            {
                var nyPin = outputPin as NY8MicronPin;
                if (nyPin == null) continue;
                // Port and pin numbers here must agree with the PwmNIoPin1/PwmNIoPin2 texts;
                // changing a pin text without changing its check here would split load and save.
                if (nyPin.Port == MicronPort.PortA && nyPin.Feet == 4)
                {
                    nyPin.PwmOutput = Pwm1IoVm.PwmIoOption == ItemSelectOption.Item1
                        ? OptionSwitch.Enable
                        : OptionSwitch.Disable;
                }
                if (nyPin.Port == MicronPort.PortB && nyPin.Feet == 3)
                {
                    nyPin.PwmOutput = Pwm1IoVm.PwmIoOption == ItemSelectOption.Item2
                        ? OptionSwitch.Enable
                        : OptionSwitch.Disable;
                }
                if (nyPin.Port == MicronPort.PortA && nyPin.Feet == 0)
                {
                    nyPin.PwmOutput = Pwm2IoVm.PwmIoOption == ItemSelectOption.Item1
                        ? OptionSwitch.Enable
                        : OptionSwitch.Disable;
                }
                if (nyPin.Port == MicronPort.PortB && nyPin.Feet == 2)
                {
                    nyPin.PwmOutput = Pwm2IoVm.PwmIoOption == ItemSelectOption.Item2
                        ? OptionSwitch.Enable
                        : OptionSwitch.Disable;
                }
                if (nyPin.Port == MicronPort.PortB && nyPin.Feet == 4)
                {
                    nyPin.PwmOutput = Pwm3IoVm.PwmIoOption == ItemSelectOption.Item1
                        ? OptionSwitch.Enable
                        : OptionSwitch.Disable;
                }
                if (nyPin.Port == MicronPort.PortA && nyPin.Feet == 3)
                {
                    nyPin.PwmOutput = Pwm3IoVm.PwmIoOption == ItemSelectOption.Item2
                        ? OptionSwitch.Enable
                        : OptionSwitch.Disable;
                }
                if (nyPin.Port == MicronPort.PortB && nyPin.Feet == 5)
                {
                    nyPin.PwmOutput = Pwm4IoVm.PwmIoOption == ItemSelectOption.Item1
                        ? OptionSwitch.Enable
                        : OptionSwitch.Disable;
                }
                if (nyPin.Port == MicronPort.PortA && nyPin.Feet == 2)
                {
                    nyPin.PwmOutput = Pwm4IoVm.PwmIoOption == ItemSelectOption.Item2
                        ? OptionSwitch.Enable
                        : OptionSwitch.Disable;
                }
                if (nyPin.Port == MicronPort.PortB && nyPin.Feet == 0)
                {
                    nyPin.PwmOutput = Pwm5IoVm.PwmIoOption == ItemSelectOption.Item1
                        ? OptionSwitch.Enable
                        : OptionSwitch.Disable;
                }
                if (nyPin.Port == MicronPort.PortA && nyPin.Feet == 1)
                {
                    nyPin.PwmOutput = Pwm5IoVm.PwmIoOption == ItemSelectOption.Item2
                        ? OptionSwitch.Enable
                        : OptionSwitch.Disable;
                }
            }
        }

        /// <summary>
        /// Refreshes the low-frequency text and the internal Timer0 source label from the current
        /// low-oscillator choice: S_LRC gives I__LRC, any other mode gives E__LXT. It then updates
        /// the instruction-clock visibility and the 32K speed-up option.
        /// </summary>
        protected override void GetInternalTimerSourceText()
        {
            StartupClockVm.LowFreqText = GetLowFrequencyString(OscFrequencyVm.LowOsc);
            Timer0SourceVm.InternalSourceText = OscFrequencyVm.LowOsc == OscMode.S_LRC ? "I__LRC" : "E__LXT";
            Timer0SourceVm.ExCkiText = ExCki0Text;
            SetInstClockVisibility();
            SetXtlSpeedUpStatus();
        }

        /// <summary>
        /// Rebuilds the high-frequency startup text from the current high-oscillator choice before
        /// the base handles the voltage status.
        /// </summary>
        protected override void ChangeLvrVoltageStatus()
        {
            StartupClockVm.HighFreqText = GetHighFrequencyString(OscFrequencyVm.HighOsc);
            base.ChangeLvrVoltageStatus();
        }

        /// <summary>
        /// Speed-up is selectable only when the low oscillator is SXT. In any other mode it is
        /// forced to Disable, so Save writes Disable.
        /// </summary>
        private void SetXtlSpeedUpStatus()
        {
            Xtl32SpeedUpVm.IsEnable = OscFrequencyVm.LowOsc == OscMode.SXT;
            if (!Xtl32SpeedUpVm.IsEnable)
            {
                Xtl32SpeedUpVm.Xtl32SpeedUp = OptionSwitch.Disable;
            }
        }

        /// <summary>
        /// Sync mode is selectable only when Timer0 uses EX_INSTC_XTL. For any other source it is
        /// forced to Enable. Load calls this directly, and the Timer0 source view model calls it
        /// through Timer0SourceChangedAction.
        /// </summary>
        private void SetExCkiSyncModeStatus()
        {
            ExCkiSyncModeVm.IsEnable = Timer0SourceVm.Timer0Source == TimerSource.EX_INSTC_XTL;
            if (!ExCkiSyncModeVm.IsEnable)
            {
                ExCkiSyncModeVm.ExCkiSyncMode = OptionSwitch.Enable;
            }
        }
        #endregion

        /// <summary>
        /// Maps each PWM pin text to the other pin of the same channel, in both directions; for
        /// example PA.4 maps to PB.3 and PB.3 to PA.4.
        /// </summary>
        private static readonly Dictionary<string, string> PwmOutputPinMapping = new Dictionary<string, string>
        {
            {Pwm1IoPin1, Pwm1IoPin2}, {Pwm1IoPin2, Pwm1IoPin1},
            {Pwm2IoPin1, Pwm2IoPin2}, {Pwm2IoPin2, Pwm2IoPin1},
            {Pwm3IoPin2, Pwm3IoPin1}, {Pwm3IoPin1, Pwm3IoPin2},
            {Pwm4IoPin2, Pwm4IoPin1}, {Pwm4IoPin1, Pwm4IoPin2},
            {Pwm5IoPin1, Pwm5IoPin2}, {Pwm5IoPin2, Pwm5IoPin1},
        };

        /// <summary>
        /// Maps PWM channel numbers 1 to 5 to the Item1 pin of each channel.
        /// </summary>
        private static readonly Dictionary<int, string> PwmOutputDefaultPinMappint = new Dictionary<int, string>
        {
            {1, Pwm1IoPin1}, {2, Pwm2IoPin1}, {3, Pwm3IoPin1}, {4, Pwm4IoPin1}, {5, Pwm5IoPin1}
        };
    }
}
