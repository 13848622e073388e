/*
 * Edits the mask options of chips that share this screen, adding a PA.3 input type choice, a third
 * PWM2/PWM5 output pin, a PWM2 source choice, a CCP switch and TMx HRC limits on LVR voltage for
 * the NY8B062N. Load copies values from the mask ROM into these sub-view models and hides them for
 * other chips, and Save writes them back before the base save runs. PWM2 source and CCP are kept
 * in lockstep by two change handlers. The LVR choices are narrowed by CheckLvrRange, which runs
 * when TMx HRC is toggled, when the oscillator changes and during Load.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Quaneno.Chips.Gui.MaskOptionWindows.Common;
using Quaneno.Chips.Gui.MaskOptionWindows.Common.ViewModel;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.Model;
using Quaneno.Chips.Gui.Microns;
using Quaneno.Core;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel
{
    public class HwOptionNy8A054EViewModel : HwOptionNy8A054DViewModel
    {
        private const string PA3InputTypeHeader = "PA.3 Input Type";

        private const string PA3InputTypeOption1 = "Register Control";

        private const string PA3InputTypeOption2 = "High-Level Hold + 1M";

        private const string Pwm2SourceHeader = "PWM2 Source";

        private const string Pwm2SourceOption1 = "Timer2";

        private const string Pwm2SourceOption2 = "Timer1";

        private const string CcpHeader = "CCP";

        /// <summary>
        /// Index order in both pin lists maps to OptionSelectByIndex, so the pin at position n is
        /// shown as Item n+1; the third entry of each list is only offered on the NY8B062N.
        /// </summary>
        private static readonly List<string> _pwm2Pins = new List<string> { "PA.0", "PB.2", "PA.7" };

        private static readonly List<string> _pwm5Pins = new List<string> { "PB.0", "PA.1", "PA.6" };

        private static readonly ItemSelectOption[] OptionSelectByIndex =
        {
            ItemSelectOption.Item1, ItemSelectOption.Item2, ItemSelectOption.Item3
        };

        public CustomTwoOptionViewModel PA3InputTypeVm { get; } = new CustomTwoOptionViewModel();

        public CustomTwoOptionViewModel Pwm2SourceVm { get; } = new CustomTwoOptionViewModel();

        public EnableDisableViewModel CcpVm { get; } = new EnableDisableViewModel();

        public HwOptionNy8A054EViewModel(IMicronMaskRom maskRom, MaskOptionWindowConfig config, bool isEngineerMode = false, bool isQuanenoEngineerMode = false ) : base(maskRom, config, isEngineerMode, isQuanenoEngineerMode)
        {
        }

        /// <summary>
        /// The mask ROM reference is cast before base.Load, but its fields are read only after
        /// base.Load has run.
        /// </summary>
        protected override void Load(string filePath)
        {
            var maskRom = (NY8MaskRom)_maskRom;
            base.Load(filePath);
            SetExCkiSyncModeStatus();
            TriggerLevelVm.SchmitChangedAction = SchmitChanged;
            TriggerLevelVm.SchmitVisibility = Visibility.Visible;
            TriggerLevelVm.Schmit = maskRom.Schmit;
            TriggerLevelVm.MarginVIH = new Thickness(5);
            TriggerLevelVm.MarginVIL = new Thickness(5);
            TriggerLevelVm.MarginSchmit = new Thickness(10, 5, 5, 5);

            PA3InputTypeVm.HeaderText = PA3InputTypeHeader;
            PA3InputTypeVm.OptionOneText = PA3InputTypeOption1;
            PA3InputTypeVm.OptionTwoText = PA3InputTypeOption2;
            PA3InputTypeVm.DefaultOption = OptionSelect.OptionOne;
            // The PA.3 input type is only shown for the NY8B062N, though CustomLoadIoModel and
            // CustomSaveIoModel handle PA.3 on every chip.
            PA3InputTypeVm.ControlVisibility = maskRom.Id == MaskRomId.NY8B062N ? Visibility.Visible : Visibility.Collapsed;

            //NY8B062N
            if (maskRom.Id == MaskRomId.NY8B062N)
            {
                LvrVm.UseTMxHRC = maskRom.Use_TMx_HRC == OptionSwitch.Enable;
                LvrVm.UseTMxHRCVisibility = Visibility.Visible;
                LvrVm.UseTMxHRCChanged = CheckLvrRange;
                // CheckLvrRange runs first and may change LvrVm.LvrVoltage; the saved voltage then
                // replaces that value if the comparison allows it or if TMx HRC is off.
                CheckLvrRange();

                if (Ny8LvrCompareConverter.CompareLvrVoltage(LvrVm.LvrVoltage, maskRom.LvrVoltage) || !LvrVm.UseTMxHRC)
                {
                    LvrVm.LvrVoltage = maskRom.LvrVoltage;
                    CheckLowestLvrVoltage(maskRom, maskRom.IrcFreq);
                }

                Pwm2IoVm.Item3Text = _pwm2Pins[2];
                Pwm2IoVm.Item3Visibility = Visibility.Visible;

                Pwm5IoVm.Item3Text = _pwm5Pins[2];
                Pwm5IoVm.Item3Visibility = Visibility.Visible;

                Pwm2SourceVm.HeaderText = Pwm2SourceHeader;
                Pwm2SourceVm.OptionOneText = Pwm2SourceOption1;
                Pwm2SourceVm.OptionTwoText = Pwm2SourceOption2;
                Pwm2SourceVm.DefaultOption = OptionSelect.OptionOne;
                Pwm2SourceVm.OptionChangedAction = Pwm2SourceChanged;
                // The PWM2 source is not stored separately: a disabled CCP function is read back
                // as Timer1 and any other value as Timer2.
                Pwm2SourceVm.Option = maskRom.CCPFunction == OptionSwitch.Disable ? OptionSelect.OptionTwo : OptionSelect.OptionOne;

                CcpVm.HeaderText = CcpHeader;
                CcpVm.DefaultOption = OptionSwitch.Enable;
                CcpVm.EnableStatusChanged = CCPChanged;
                CcpVm.Option = maskRom.CCPFunction;
                // Called once so that the PWM2 source and CCP agree right after loading.
                CCPChanged();
            }
            else
            {
                Pwm2SourceVm.ControlVisibility = Visibility.Collapsed;

                CcpVm.ControlVisibility = Visibility.Collapsed;
            }
            LayoutChange();
        }

        protected override void Save(string filePath)
        {
            _maskRom.Schmit = TriggerLevelVm.Schmit;
            _maskRom.Use_TMx_HRC = LvrVm.UseTMxHRC ? OptionSwitch.Enable : OptionSwitch.Disable;
            // Only the CCP state is written, which also preserves the PWM2 source because the two
            // are kept in lockstep.
            _maskRom.CCPFunction = CcpVm.Option;
            base.Save(filePath);
        }

        /// <summary>
        /// For the NY8B062N, finds the PWM2 and PWM5 pins whose PwmOutput is enabled and selects
        /// the matching item. For example, PB.2 enabled is index 1 in the PWM2 list and selects
        /// Item2. If several listed pins are enabled, the last one in Pins order wins. If none is
        /// enabled, the option is left unchanged.
        /// </summary>
        protected override void CreateIoModelGroup(NY8MaskRom maskRom)
        {
            base.CreateIoModelGroup(maskRom);
            if (maskRom.Id != MaskRomId.NY8B062N)
            {
                return;
            }
            foreach (var pin in maskRom.Pins)
            {
                if (pin is NY8MicronPin ny8pin)
                {
                    // Builds a key such as "PA.0" from the port letter and the pin number, in the
                    // same form as the pin lists.
                    var str = $"{ConvertUtility.GetPortString(pin.Port)}.{pin.Feet}";
                    if (_pwm2Pins.Contains(str) && ny8pin.PwmOutput == OptionSwitch.Enable)
                    {
                        Pwm2IoVm.PwmIoOption = OptionSelectByIndex[_pwm2Pins.IndexOf(str)];
                    }
                    if (_pwm5Pins.Contains(str) && ny8pin.PwmOutput == OptionSwitch.Enable)
                    {
                        Pwm5IoVm.PwmIoOption = OptionSelectByIndex[_pwm5Pins.IndexOf(str)];
                    }
                }
            }
        }

        protected override void CustomLoadIoModel(IoModel model, NY8MicronPin pin, List<MicronPinFunction> functionList)
        {
            if (pin.Port == MicronPort.PortA && pin.Feet == 3)
            {
                // A disabled register control is shown as "High-Level Hold + 1M" and anything else
                // as "Register Control".
                PA3InputTypeVm.Option = pin.InputTypeRegisterControl == OptionSwitch.Disable
                    ? OptionSelect.OptionTwo
                    : OptionSelect.OptionOne;
            }
        }

        /// <summary>
        /// Does the reverse of CreateIoModelGroup: each listed pin is enabled only if its index
        /// matches the selected item, and every other listed pin is disabled. This leaves at most
        /// one PWM2 pin and one PWM5 pin enabled.
        /// </summary>
        protected override void SaveIoModelGroup()
        {
            base.SaveIoModelGroup();
            if (_maskRom.Id != MaskRomId.NY8B062N)
            {
                return;
            }
            foreach (var pin in _maskRom.Pins)
            {
                if (pin is NY8MicronPin ny8pin)
                {
                    var str = $"{ConvertUtility.GetPortString(pin.Port)}.{pin.Feet}";
                    if (_pwm2Pins.Contains(str))
                    {
                        ny8pin.PwmOutput = Pwm2IoVm.PwmIoOption == OptionSelectByIndex[_pwm2Pins.IndexOf(str)]
                            ? OptionSwitch.Enable
                            : OptionSwitch.Disable;
                    }
                    if (_pwm5Pins.Contains(str))
                    {
                        ny8pin.PwmOutput = Pwm5IoVm.PwmIoOption == OptionSelectByIndex[_pwm5Pins.IndexOf(str)]
                            ? OptionSwitch.Enable
                            : OptionSwitch.Disable;
                    }
                }
            }
        }

        protected override void CustomSaveIoModel(IoModel model, NY8MicronPin pin)
        {
            if (pin.Port == MicronPort.PortA && pin.Feet == 3)
            {
                pin.InputTypeRegisterControl = PA3InputTypeVm.Option == OptionSelect.OptionTwo
                    ? OptionSwitch.Disable
                    : OptionSwitch.Enable;
            }
        }

        private void SchmitChanged()
        {
            // Copies the Schmitt setting to the port B trigger level so both stay the same.
            PbTriggerLevelVm.Schmit = TriggerLevelVm.Schmit;
        }

        protected override void ChangeLvrVoltageStatus()
        {
            // The base status update runs first, and for the NY8B062N its result is then narrowed
            // by the TMx HRC limits.
            base.ChangeLvrVoltageStatus();
            if (new[] { MaskRomId.NY8B062N }.Any(body => body == _maskRom.Id))
            {
                CheckLvrRange();
            }
        }

        /// <summary>
        /// Each table has 11 entries. The 2.7 V table enables entries 6 through 9 and the 2.4 V
        /// table enables entries 5 through 9. Each index below is the first enabled entry of its
        /// table.
        /// </summary>
        private static bool[] _minLvr27Table = { false, false, false, false, false, false, true, true, true, true, false };
        private static bool[] _minLvr24Table = { false, false, false, false, false, true, true, true, true, true, false };
        private static int _lvr27Index = 6;
        private static int _lvr24Index = 5;

        /// <summary>
        /// Frequency and instruction-clock pairs that need at least the 2.7 V LVR while TMx HRC is
        /// used; any other pair falls back to 2.4 V.
        /// </summary>
        private static Dictionary<Tuple<IrcFreq, InstructionClockSelection>, LvrVoltage> TMxHRC_FreqMinLvrVoltageMapping =
            new Dictionary<Tuple<IrcFreq, InstructionClockSelection>, LvrVoltage>
            {
                {Tuple.Create(IrcFreq.IRC_12_P5_96M, InstructionClockSelection.Fosc_Div_4), LvrVoltage.Lvr_2_7}, 
                {Tuple.Create(IrcFreq.IRC_12_P5_96M, InstructionClockSelection.Fosc_Div_12), LvrVoltage.Lvr_2_7},
                {Tuple.Create(IrcFreq.IRC_11_88M, InstructionClockSelection.Fosc_Div_4), LvrVoltage.Lvr_2_7},
                {Tuple.Create(IrcFreq.IRC_9_46M, InstructionClockSelection.Fosc_Div_4), LvrVoltage.Lvr_2_7},
            };

        private static Dictionary<LvrVoltage, bool[]> _lvrVoltageTableMapping = new Dictionary<LvrVoltage, bool[]>
        {
            {LvrVoltage.Lvr_2_7, _minLvr27Table},
            {LvrVoltage.Lvr_2_4, _minLvr24Table},
        };
        private static Dictionary<LvrVoltage, int> _lvrVoltageIndexMapping = new Dictionary<LvrVoltage, int>
         {
            {LvrVoltage.Lvr_2_7, _lvr27Index},
            {LvrVoltage.Lvr_2_4, _lvr24Index},
        };

        /// <summary>
        /// With TMx HRC on, picks the frequency source from the high oscillator mode: RCH uses
        /// HighCrystal, PLL uses Crystal, and any other mode uses HighIrcFreq. It then looks up the
        /// minimum voltage and limits the LVR list to it. For example, IRC_11_88M with Fosc_Div_4
        /// maps to 2.7 V and index 6. If entry 6 is currently enabled, only entries 6 to 9 stay
        /// enabled and 2.7 V becomes both the default and the selected voltage. If that entry is
        /// disabled, nothing changes.
        /// </summary>
        private void CheckLvrRange()
        {
            if (LvrVm.UseTMxHRC)
            {
                var ircFreq = OscFrequencyVm.HighIrcFreq;
                if (OscFrequencyVm.HighOsc == OscMode.RCH)
                {
                    ircFreq = OscFrequencyVm.HighCrystal;
                }
                else if (OscFrequencyVm.HighOsc == OscMode.PLL)
                {
                    ircFreq = OscFrequencyVm.Crystal;
                }

                var key = Tuple.Create(ircFreq, OscFrequencyVm.InstructionClock);
                LvrVoltage voltage;
                if (!TMxHRC_FreqMinLvrVoltageMapping.TryGetValue(key, out voltage))
                {
                    voltage = LvrVoltage.Lvr_2_4;
                }
                var lvrEnableStatus = LvrVm.GetLvrEnableStatus();
                int index;
                if (!_lvrVoltageIndexMapping.TryGetValue(voltage, out index))
                {
                    return;
                }
                // The current enable status must have more than index entries.
                if (!lvrEnableStatus[index])
                {
                    return;
                }
                bool[] table;
                if (!_lvrVoltageTableMapping.TryGetValue(voltage, out table))
                {
                    return;
                }
                LvrVm.SetLvrEnable(table);
                LvrVm.DefaultVoltage = voltage;
                LvrVm.LvrVoltage = voltage;
            }
            else
            {
                // Calls the base implementation directly rather than the override, so turning TMx
                // HRC off restores the normal list without running CheckLvrRange again.
                base.ChangeLvrVoltageStatus();
            }
        }

        private void Pwm2SourceChanged()
        {
            // Timer2 requires CCP enabled and Timer1 requires it disabled. The inequality guards
            // stop this handler and CCPChanged from setting each other again once both sides
            // agree.
            if (Pwm2SourceVm.Option == OptionSelect.OptionOne && CcpVm.Option != OptionSwitch.Enable)
            {
                CcpVm.Option = OptionSwitch.Enable;
            }
            if (Pwm2SourceVm.Option == OptionSelect.OptionTwo && CcpVm.Option != OptionSwitch.Disable)
            {
                CcpVm.Option = OptionSwitch.Disable;
            }
        }

        private void CCPChanged()
        {
            // The mirror of Pwm2SourceChanged: enabled CCP forces Timer2 and disabled CCP forces
            // Timer1.
            if (CcpVm.Option == OptionSwitch.Enable && Pwm2SourceVm.Option != OptionSelect.OptionOne)
            {
                Pwm2SourceVm.Option = OptionSelect.OptionOne;
            }
            if (CcpVm.Option == OptionSwitch.Disable && Pwm2SourceVm.Option != OptionSelect.OptionTwo)
            {
                Pwm2SourceVm.Option = OptionSelect.OptionTwo;
            }
        }
    }
}
