/*
 * Extends the NY8 hardware-option view model with the extra choices one chip family needs: clock
 * sync mode, power-on clock, IO read source, low crystal speed-up, input trigger levels, IR pin
 * location, PWM2–PWM5 output pins and the PA.4 input type. Overridden hooks copy pin state from
 * the mask ROM into the sub-view-models when IO groups load, and write the choices back into
 * _maskRom's pins and fields when saving. It shares _maskRom and the inherited OscFrequencyVm,
 * LvrVm and Timer0SourceVm with the base class, reading oscillator and timer choices to enable or
 * reset dependent controls. Its own mask ROM fields are set before base.Save runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Quaneno.Chips.Gui.MaskOptionWindows.Common;
using Quaneno.Chips.Gui.MaskOptionWindows.Common.ViewModel;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.Model;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel.UserControls;
using Quaneno.Chips.Gui.Microns;
using Quaneno.Chips.Gui.Service;
using Quaneno.Core;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel
{
    public class HwOptionNy8B062EViewModel : HwOptionNy8ViewModelBase
    {
        /// <summary>
        /// Text shown as the Timer0 external clock source name, assigned in
        /// GetInternalTimerSourceText.
        /// </summary>
        private const string ExCki0Text = "EX__CKI0";
        private const string ExCki0Header = "EX__CKI0 to Inst. Clock";
        private const string Pwm2IoHeader = "PWM2 Output Pin";
        private const string Pwm2IoPin1 = "PA.4";
        private const string Pwm2IoPin2 = "PB.2";
        private const string Pwm3IoHeader = "PWM3 Output Pin";
        private const string Pwm3IoPin1 = "PA.2";
        private const string Pwm3IoPin2 = "PB.1";
        private const string Pwm4IoHeader = "PWM4 Output Pin";
        private const string Pwm4IoPin1 = "PA.3";
        private const string Pwm4IoPin2 = "PA.7";
        /// <summary>
        /// The third option of the three-option PWM4 selector; choosing it leaves both PA.3 and
        /// PA.7 with PWM output disabled in SaveIoModelGroup.
        /// </summary>
        private const string Pwm4IoPin3 = "Disable";
        private const string Pwm5IoHeader = "PWM5 Output Pin";
        private const string Pwm5IoPin1 = "PB.0";
        private const string Pwm5IoPin2 = "PB.3";
        private const string Pwm5IoPin3 = "Disable";
        private const string PA4InputTypeHeader = "PA.4 Input Type";
        private const string PA4InputTypeOption1 = "Register Control";
        private const string PA4InputTypeOption2 = "High-Level Hold + 1M";
        private const string IrOutputPinHeader = "IR Output Pin";
        private const string IrPin1 = "PA.3";
        private const string IrPin2 = "PB.1";
        /// <summary>
        /// Allowed-LVR mask used when 2.7 V is the minimum: entries 6 to 9 are true, so index 6
        /// (_lvr27Index) is the lowest level left enabled.
        /// </summary>
        private static bool[] _minLvr27Table = new bool[]
        {
            false,
            false,
            false,
            false,
            false,
            false,
            true,
            true,
            true,
            true,
            false
        };

        /// <summary>
        /// Same shape as _minLvr27Table but starting at index 5 (_lvr24Index), so one more, lower
        /// level stays enabled.
        /// </summary>
        private static bool[] _minLvr24Table = new bool[]
        {
            false,
            false,
            false,
            false,
            false,
            true,
            true,
            true,
            true,
            true,
            false
        };
        /// <summary>
        /// Position of the first true entry in _minLvr27Table; CheckLvrRange uses it to test
        /// whether that voltage is currently selectable.
        /// </summary>
        private static int _lvr27Index = 6;
        private static int _lvr24Index = 5;
        private string _pwm5WarningMsg;
        private Visibility _pwm5WarningMsgVisibility;
        private Visibility _timer0BorderVisibility;
        private Visibility _timer0SourceVisibility;
        private Visibility _pwmOptionColumnVisibility;
        private Visibility _engineerControlVisibility;

        /// <summary>
        /// Minimum LVR voltage per (high clock frequency, instruction clock divider) pair when TMx
        /// HRC is used; Tuple equality is by value, so lookups with a freshly created Tuple match.
        /// Any pair not listed falls back to V2p4 in CheckLvrRange.
        /// </summary>
        private static Dictionary<Tuple<IrcFreq, InstructionClockSelection>, LvrVoltage> TMxHRC_FreqMinLvrVoltageMapping = new Dictionary<Tuple<IrcFreq, InstructionClockSelection>, LvrVoltage>()
        {
            {Tuple.Create(IrcFreq.Irc131k,InstructionClockSelection.Div4), LvrVoltage.V2p7},
            {Tuple.Create(IrcFreq.Irc131k,InstructionClockSelection.Div16), LvrVoltage.V2p7},
            {Tuple.Create(IrcFreq.Irc90k,InstructionClockSelection.Div4), LvrVoltage.V2p7},
            {Tuple.Create(IrcFreq.Irc73k,InstructionClockSelection.Div4), LvrVoltage.V2p7}
        };

        /// <summary>
        /// Links each minimum voltage to the enable mask passed to LvrVm.SetLvrEnable; only V2p7
        /// and V2p4 have entries.
        /// </summary>
        private static Dictionary<LvrVoltage, bool[]> _lvrVoltageTableMapping = new Dictionary<LvrVoltage, bool[]>()
        {
            {LvrVoltage.V2p7, _minLvr27Table},
            
            {LvrVoltage.V2p4, _minLvr24Table}
        };

        /// <summary>
        /// Links each minimum voltage to its index in the LVR enable array; a voltage missing here
        /// makes CheckLvrRange stop without changes.
        /// </summary>
        private static Dictionary<LvrVoltage, int> _lvrVoltageIndexMapping = new Dictionary<LvrVoltage, int>()
        {
            {LvrVoltage.V2p7, _lvr27Index},
            {LvrVoltage.V2p4, _lvr24Index}
        };

        #region -Public properties-
        /// <summary>
        /// Each property setter below returns early on an equal value, so RaisePropertyChanged
        /// fires only on a real change.
        /// </summary>
        public string PWM5WarningMsg
        {
            get => _pwm5WarningMsg;
            set
            {
                if (_pwm5WarningMsg == value)
                {
                    return;
                }
                _pwm5WarningMsg = value;
                RaisePropertyChanged(nameof(PWM5WarningMsg));
            }
        }

        public Visibility PWM5WarningMsgVisibility
        {
            get => _pwm5WarningMsgVisibility;
            set
            {
                if (_pwm5WarningMsgVisibility == value)
                {
                    return;
                }
                _pwm5WarningMsgVisibility = value;
                RaisePropertyChanged(nameof(PWM5WarningMsgVisibility));
            }
        }

        public Visibility Timer0BorderVisibility
        {
            get => _timer0BorderVisibility;
            set
            {
                if (_timer0BorderVisibility == value)
                {
                    return;
                }
                _timer0BorderVisibility = value;
                RaisePropertyChanged(nameof(Timer0BorderVisibility));
            }
        }

        public Visibility Timer0SourceVisibility
        {
            get => _timer0SourceVisibility;
            set
            {
                if (_timer0SourceVisibility == value)
                {
                    return;
                }
                _timer0SourceVisibility = value;
                RaisePropertyChanged(nameof(Timer0SourceVisibility));
            }
        }

        public Visibility PwmOptionColumnVisibility
        {
            get => _pwmOptionColumnVisibility;
            set
            {
                if (_pwmOptionColumnVisibility == value)
                {
                    return;
                }
                _pwmOptionColumnVisibility = value;
                RaisePropertyChanged(nameof(PwmOptionColumnVisibility));
            }
        }

        public Visibility EngineerControlVisibility
        {
            get => _engineerControlVisibility;
            set
            {
                if (_engineerControlVisibility == value)
                {
                    return;
                }
                _engineerControlVisibility = value;
                RaisePropertyChanged(nameof(EngineerControlVisibility));
            }
        }


        public ExCkiSyncModeViewModel ExCkiSyncModeVm { get; } = new ExCkiSyncModeViewModel();

        public PowerOnClockViewModel StartupClockVm { get; } = new PowerOnClockViewModel();

        public ReadIoSourceViewModel ReadIoSourceVm { get; } = new ReadIoSourceViewModel();

        public Xtl32SpeedUpViewModel Xtl32SpeedUpVm { get; } = new Xtl32SpeedUpViewModel();

        public InputVoltageLevelOptionViewModel TriggerLevelVm { get; } = new InputVoltageLevelOptionViewModel();

        public CustomTwoOptionViewModel IrLocationVm { get; } = new CustomTwoOptionViewModel();

        public CustomTwoOptionViewModel Pwm2Vm { get; } = new CustomTwoOptionViewModel();

        public CustomTwoOptionViewModel Pwm3Vm { get; } = new CustomTwoOptionViewModel();

        public CustomThreeOptionViewModel Pwm4Vm { get; } = new CustomThreeOptionViewModel();

        public CustomThreeOptionViewModel Pwm5Vm { get; } = new CustomThreeOptionViewModel();

        public CustomTwoOptionViewModel PA4InputTypeVm { get; } = new CustomTwoOptionViewModel();
        #endregion

        public HwOptionNy8B062EViewModel(IMicronMaskRom maskRom, MaskOptionWindowConfig config, bool isEngineerMode = false, bool isQuanenoEngineerMode = false) : base(maskRom, config, isEngineerMode, isQuanenoEngineerMode)
        {
        }

        #region Override function in Base
        protected override void LayoutChange()
        {
            // Makes the inherited IR current and noise filter controls editable and shows the
            // controls this chip adds.
            IrCurrentVm.IsEnable = true;
            NoiseFilterVm.IsEnable = true;

            StartupTimeVm.LowTimeVisibility = Visibility.Visible; //Tst = Tst2
            ExCkiSyncModeVm.ControlVisibility = Visibility.Visible;
            StartupClockVm.ControlVisibility = Visibility.Visible;
            ReadIoSourceVm.ControlVisibility = Visibility.Visible;
            Timer0BorderVisibility = Visibility.Visible;
            TriggerLevelVm.ControlVisibility = Visibility.Visible;
            PwmOptionColumnVisibility = Visibility.Visible;
        }

        protected override void Save(string filePath)
        {
            // These sub-view-model values are copied into _maskRom before base.Save(filePath)
            // runs, so base.Save works with the current choices.
            _maskRom.ExCkiSyncMode = ExCkiSyncModeVm.ExCkiSyncMode;
            _maskRom.PowerOnClock = StartupClockVm.PowerOnClock;
            _maskRom.ReadIoSource = ReadIoSourceVm.ReadIoSource;
            _maskRom.Xtl32KSpeedUp = Xtl32SpeedUpVm.Xtl32SpeedUp;

            _maskRom.Schmit = TriggerLevelVm.Schmit;
            _maskRom.InputVoltageHighLevel = TriggerLevelVm.VIH;
            _maskRom.InputVoltageLowLevel = TriggerLevelVm.VIL;

            // IrLocationVm's second option maps to Enable; the first option means the IR output is
            // not at its default location.
            _maskRom.IrAtDefaultLocation = IrLocationVm.Option == OptionSelect.OptionTwo ? OptionSwitch.Enable : OptionSwitch.Disable;

            // Stores the TMx HRC checkbox as an OptionSwitch, the same flag CheckLvrRange branches
            // on.
            _maskRom.Use_TMx_HRC = LvrVm.UseTMxHRC ? OptionSwitch.Enable : OptionSwitch.Disable;

            base.Save(filePath);
        }

        /// <summary>
        /// 更新web界面上IoModel组的显示
        /// </summary>
        /// <param name="maskRom">mask rom</param>
        protected override void CreateIoModelGroup(NY8MaskRom maskRom)
        {
            // Base groups are built first; the rest only fills Pwm3Vm and runs only when the mask
            // ROM id is B62E, since the one-element Any returns true for every other id.
            base.CreateIoModelGroup(maskRom);

            //B10 has no Pwm3 Pa.2 and Pb.1
            if (new[]{ MaskRomId.B62E }.Any(body => body != _maskRom.Id))
            {
                return;
            }
            
            // If both PA.2 and PB.1 have PWM enabled, the later pin in Pins wins; if neither does,
            // Pwm3Vm keeps the option it had.
            foreach (var pin in maskRom.Pins)
            {
                var micronPin = pin as NY8MicronPin;
                if (micronPin != null)
                {
                    // Builds text of the form port, dot, pin number so it can be compared with the
                    // Pwm3IoPin1 and Pwm3IoPin2 strings.
                    var datumInfo = $"{Common.ConvertUtility.GetPortString(micronPin.Port)}.{micronPin.Feet}";
                    if (datumInfo == Pwm3IoPin1 && micronPin.PwmOutput == OptionSwitch.Enable)
                    {
                        Pwm3Vm.Option = OptionSelect.OptionOne;
                    }
                    if (datumInfo == Pwm3IoPin2 && micronPin.PwmOutput == OptionSwitch.Enable)
                    {
                        Pwm3Vm.Option = OptionSelect.OptionTwo;
                    }
                }
            }
        }

        /// <summary>
        /// 保存web界面上IoModel组的值
        /// </summary>
        protected override void SaveIoModelGroup()
        {
            // Runs after the base save, so the PwmOutput and input-type values written here are
            // the ones left on these pins; pins that are not NY8MicronPin are skipped.
            base.SaveIoModelGroup();
            foreach (var pin in _maskRom.Pins)
            {
                var micronPin = pin as NY8MicronPin;
                if (micronPin != null)
                {
                    if (micronPin.Port == MicronPort.PA && micronPin.Feet == 3)
                    {
                        // PWM4 is shared by PA.3 (option one) and PA.7 (option two), so at most
                        // one of them gets PWM output and the Disable option clears both.
                        micronPin.PwmOutput = Pwm4Vm.Option == OptionSelect.OptionOne
                            ? OptionSwitch.Enable : OptionSwitch.Disable;
                    }

                    if (micronPin.Port == MicronPort.PA && micronPin.Feet == 4)
                    {
                        // Pwm2Vm has only two options, so exactly one of PA.4 and PB.2 ends up
                        // with PWM output enabled.
                        micronPin.PwmOutput = Pwm2Vm.Option == OptionSelect.OptionOne
                            ? OptionSwitch.Enable : OptionSwitch.Disable;

                        // Mirrors CustomLoadIoModel: PA4InputTypeVm option two clears register
                        // control, option one sets it.
                        micronPin.InputTypeRegisterControl =
                            PA4InputTypeVm.Option == OptionSelect.OptionTwo
                            ? OptionSwitch.Disable : OptionSwitch.Enable;
                    }

                    if (micronPin.Port == MicronPort.PA && micronPin.Feet == 7)
                    {
                        micronPin.PwmOutput = Pwm4Vm.Option == OptionSelect.OptionTwo
                            ? OptionSwitch.Enable : OptionSwitch.Disable;
                    }

                    if (micronPin.Port == MicronPort.PB && micronPin.Feet == 0)
                    {
                        micronPin.PwmOutput = Pwm5Vm.Option == OptionSelect.OptionOne
                            ? OptionSwitch.Enable : OptionSwitch.Disable;
                    }
                    
                    if (micronPin.Port == MicronPort.PB && micronPin.Feet == 2)
                    {
                        micronPin.PwmOutput = Pwm2Vm.Option == OptionSelect.OptionTwo
                            ? OptionSwitch.Enable : OptionSwitch.Disable;
                    }

                    if (micronPin.Port == MicronPort.PB && micronPin.Feet == 3)
                    {
                        micronPin.PwmOutput = Pwm5Vm.Option == OptionSelect.OptionTwo
                            ? OptionSwitch.Enable : OptionSwitch.Disable;
                    }

                    //B10 has no Pwm3 Pa.2 and Pb.1
                    if (new[] { MaskRomId.B62E }.Any(body => body == _maskRom.Id))
                    {
                        // PWM3 pins are written only for B62E; on other ids PA.2 and PB.1 keep
                        // whatever PwmOutput they already had.
                        if (micronPin.Port == MicronPort.PA && micronPin.Feet == 2)
                        {
                            micronPin.PwmOutput = Pwm3Vm.Option == OptionSelect.OptionOne
                                ? OptionSwitch.Enable : OptionSwitch.Disable;
                        }

                        if (micronPin.Port == MicronPort.PB && micronPin.Feet == 1)
                        {
                            micronPin.PwmOutput = Pwm3Vm.Option == OptionSelect.OptionTwo
                                ? OptionSwitch.Enable : OptionSwitch.Disable;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Refreshes text and states that depend on the low oscillator: IRC gives the "I__LRC"
        /// label, any other mode gives "E__LXT".
        /// </summary>
        protected override void GetInternalTimerSourceText()
        {
            StartupClockVm.LowFreqText = GetLowFrequencyString(OscFrequencyVm.LowOsc);
            Timer0SourceVm.InternalSourceText = OscFrequencyVm.LowOsc == OscMode.IRC ? "I__LRC" : "E__LXT";
            Timer0SourceVm.ExCkiText = ExCki0Text;
            SetInstClockVisibility();
            SetXtlSpeedUpStatus();
        }
        #endregion

        #region -Private method-
        /// <summary>
        /// 加载模型一个端口组的值
        /// </summary>
        /// <param name="model">保存页面选择值的模型</param>
        /// <param name="pin">保存在Maskrom的Pin模型</param>
        /// <param name="functionList">引脚端口Function可选列表</param>
        protected override void CustomLoadIoModel(IoModel model, NY8MicronPin pin, List<MicronPinFunction> functionList)
        {
            // The PA.5 sink control is hidden unless the mask ROM id is B10 or M0148; All with !=
            // is true only when the id matches neither.
            if (model.PinName == "PA.5" && new[] { MaskRomId.B10, MaskRomId.M0148 }.All(body => body != _maskRom.Id))
            {
                model.SinkVisibility = Visibility.Collapsed;
            }

            // PA.4 alone decides PWM2: PWM enabled there selects option one, anything else selects
            // option two without checking PB.2.
            if (model.PinName == Pwm2IoPin1)
            {
                Pwm2Vm.Option = pin.PwmOutput == OptionSwitch.Enable ? OptionSelect.OptionOne : OptionSelect.OptionTwo;
                // The inverse of the save mapping at PA.4: register control Disable loads as
                // option two.
                PA4InputTypeVm.Option = pin.InputTypeRegisterControl == OptionSwitch.Disable
                        ? OptionSelect.OptionTwo : OptionSelect.OptionOne;
            }

            // Unlike PWM2, PWM4 and PWM5 options are set only when a pin has PWM enabled; if no
            // pin does, the selector keeps its previous option.
            if (model.PinName == Pwm4IoPin1 && pin.PwmOutput == OptionSwitch.Enable)
            {
                Pwm4Vm.Option = OptionSelect.OptionOne;
            }

            if (model.PinName == Pwm4IoPin2 && pin.PwmOutput == OptionSwitch.Enable)
            {
                Pwm4Vm.Option = OptionSelect.OptionTwo;
            }
            
            if (model.PinName == Pwm5IoPin1 && pin.PwmOutput == OptionSwitch.Enable)
            {
                Pwm5Vm.Option = OptionSelect.OptionOne;
            }
            
            if (model.PinName == Pwm5IoPin2 && pin.PwmOutput == OptionSwitch.Enable)
            {
                Pwm5Vm.Option = OptionSelect.OptionTwo;
            }
        }

        /// <summary>
        /// Speed-up applies only when the low oscillator is LXT; otherwise it is forced to Disable,
        /// so a hidden earlier choice is not written by Save.
        /// </summary>
        private void SetXtlSpeedUpStatus()
        {
            Xtl32SpeedUpVm.IsEnable = OscFrequencyVm.LowOsc == OscMode.LXT;
            if (!Xtl32SpeedUpVm.IsEnable)
            {
                Xtl32SpeedUpVm.Xtl32SpeedUp = OptionSwitch.Disable;
            }
        }

        /// <summary>
        /// Sync mode is editable only when Timer0 counts the external clock input; in any other
        /// case it is reset to Enable.
        /// </summary>
        private void SetExCkiSyncModeStatus()
        {
            ExCkiSyncModeVm.IsEnable = Timer0SourceVm.Timer0Source == TimerSource.Ex_Cki;
            if (!ExCkiSyncModeVm.IsEnable)
            {
                ExCkiSyncModeVm.ExCkiSyncMode = OptionSwitch.Enable;
            }
        }

        /// <summary>
        /// Chooses one message from three by two independent conditions on B10 or M0148; for
        /// example, Pwm5 on option two together with Pwm4 and IR both on option one sets both flags
        /// and shows W0014.
        /// </summary>
        private void WarningMessageCheck()
        {
            //Option 6 and Pwm5 select second option
            //Option 8 select Pwm4 select first option and ir select first option at default location
            if (new []{ MaskRomId.B10, MaskRomId.M0148 }.Any(body => body == _maskRom.Id))
            {
                var isWarningShow = false;
                var propA = false;
                var propB = false;
                if (Pwm5Vm.Option == OptionSelect.OptionTwo)
                {
                    isWarningShow = true;
                    propA = true;
                }

                if (Pwm4Vm.Option == OptionSelect.OptionOne && IrLocationVm.Option == OptionSelect.OptionOne)
                {
                    isWarningShow = true;
                    propB = true;
                }

                if (propA && propB)
                {
                    PWM5WarningMsg = MessageService.GetMessageString("W0014");
                }
                else if (propA)
                {
                    PWM5WarningMsg = MessageService.GetMessageString("W0012");
                }
                else if (propB)
                {
                    PWM5WarningMsg = MessageService.GetMessageString("W0013");
                }

                // When neither flag is set the message text is left as it was and only its
                // visibility is collapsed.
                PWM5WarningMsgVisibility = isWarningShow ? Visibility.Visible : Visibility.Collapsed;
            }
            else
            {
                PWM5WarningMsg = string.Empty;
                PWM5WarningMsgVisibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// With TMx HRC on, picks the minimum LVR voltage from the active high clock, for example
        /// Irc131k with Div16 gives V2p7, index 6 and the table enabling entries 6 to 9, which then
        /// also become the default and current voltage.
        /// </summary>
        private void CheckLvrRange()
        {
            if (LvrVm.UseTMxHRC)
            {
                // The IRC frequency is replaced by HighCrystal for HXT and by Crystal for EXT, so
                // the lookup key always reflects the active high clock source.
                var frequencyValue = OscFrequencyVm.HighIrcFreq;
                if (OscFrequencyVm.HighOsc == OscMode.HXT)
                {
                    frequencyValue = OscFrequencyVm.HighCrystal;
                }
                else if (OscFrequencyVm.HighOsc == OscMode.EXT)
                {
                    frequencyValue = OscFrequencyVm.Crystal;
                }
                var freqValue = Tuple.Create(frequencyValue, OscFrequencyVm.InstructionClock);
                if (!TMxHRC_FreqMinLvrVoltageMapping.TryGetValue(freqValue, out var minVoltage))
                {
                    // Frequency and divider pairs outside the mapping, such as Irc90k with Div16,
                    // fall back to V2p4 and so to index 5.
                    minVoltage = LvrVoltage.V2p4;
                }

                var isLvrVoltagesEnable = LvrVm.GetLvrEnableStatus();
                if (!_lvrVoltageIndexMapping.TryGetValue(minVoltage, out var index))
                {
                    return;
                }
                // If the required minimum level is not currently enabled, nothing is changed,
                // leaving the present LVR settings as they are.
                if (!isLvrVoltagesEnable[index])
                {
                    return;
                }
                if (!_lvrVoltageTableMapping.TryGetValue(minVoltage, out var enableVoltageTable))
                {
                    return;
                }
                LvrVm.SetLvrEnable(enableVoltageTable);
                LvrVm.DefaultVoltage = minVoltage;
                LvrVm.LvrVoltage = minVoltage;
            }
            else
            {
                // Without TMx HRC the voltage rules come from the base class.
                base.ChangeLvrVoltageStatus();
            }
        }
        #endregion
    }
}
