/*
 * Edits an NY8 mask ROM's hardware options on top of HwOptionNy8BM84AViewModel, adding a choice
 * among three PWM mapping bodies and an NY8BE62D compatible mode. Load copies the mask ROM into
 * the sub view models and picks the pin table for the mapping through PwmMappingChanged. It then
 * rebuilds the IO model group so that enabled PWM pins select their location options. Last, it
 * runs CompatibleModeChanged with _initialize set, so stored oscillator and LVR values are
 * restored rather than replaced by defaults. Save writes the same fields back. The pin tables, the
 * current pin set and the skip flag are shared by the pin-setup, IO-load and IO-save paths.
 */
using Quaneno.Chips.Gui.MaskOptionWindows.Common;
using Quaneno.Chips.Gui.MaskOptionWindows.Common.ViewModel;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.Model;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel.UserControls;
using Quaneno.Chips.Gui.Microns;
using Quaneno.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel
{
    public class HwOptionNy8F2241ViewModel : HwOptionNy8BM84AViewModel
    {
        private const string NY8BE62DCompatibleHeader = "NY8BE62D Compatible";
        /// <summary>
        /// Text of the second full-bridge (deadband location) option in every mapping; the first
        /// option's text depends on the mapping, see PwmMappingChanged.
        /// </summary>
        private const string CCP1Option2Text = "PA.7 / PA.6 / PA.5 / PA.4";

        /// <summary>
        /// Names of the three mapping bodies in the order of PwmMappingVm options one to three;
        /// GetPwmMappingOption and GetIdFromOptionSelect translate between that order and MaskRomId
        /// values.
        /// </summary>
        private static List<string> _pwmMappingOptions = new List<string>()
        {
            "NY8BE64A",
            "NY8BM62D",
            "NY8BE62D"
        };

        /// <summary>
        /// PWM1 location choices for the NY8BE64A and NY8BM62D mappings. Position i holds the text
        /// of the (i+1)th option, and the IO load and save loops use IndexOf on these names to
        /// translate between a pin and OptionSelectByIndex.
        /// </summary>
        private static List<string> _pwm1Pins = new List<string>()
        {
            "PA.3",
            "PA.5",
            "PB.1",
            "PB.4"
        };

        /// <summary>
        /// NY8BE62D variant of the PWM1 table. Entries for which string.IsNullOrEmpty holds switch
        /// that option off in InitializePins. They can never match a built pin name, because that
        /// name always contains a dot, so IndexOf lookups never land on them.
        /// </summary>
        private static List<string> _pwm1Pins_E62D = new List<string>()
        {
            "",
            "",
            "PB.1",
            "PB.5"
        };

        /// <summary>
        /// In the standard tables PA.4 and PB.3 are also PWM4 choices, so one enabled pin can set
        /// both the PWM2 and PWM4 location options in CreateIoModelGroup.
        /// </summary>
        private static List<string> _pwm2Pins = new List<string>()
        {
            "PA.4",
            "PA.7",
            "PB.3",
            "PB.5"
        };

        private static List<string> _pwm2Pins_E62D = new List<string>()
        {
            "PA.4",
            "",
            "",
            "PB.4"
        };

        /// <summary>
        /// PWM3 has only three options, so InitializePins reads three entries from this row.
        /// </summary>
        private static List<string> _pwm3Pins = new List<string>()
        {
            "PA.2",
            "PA.6",
            "PB.0"
        };

        private static List<string> _pwm3Pins_E62D = new List<string>()
        {
            "PA.2",
            "PA.6",
            ""
        };

        private static List<string> _pwm4Pins = new List<string>()
        {
            "PA.1",
            "PA.4",
            "PB.3"
        };

        private static List<string> _pwm4Pins_E62D = new List<string>()
        {
            "",
            "",
            "PB.3"
        };

        /// <summary>
        /// PWM5 has two options; InitializePins reads only two entries here.
        /// </summary>
        private static List<string> _pwm5Pins = new List<string>()
        {
            "PA.0",
            "PB.2"
        };

        private static List<string> _pwm5Pins_E62D = new List<string>()
        {
            "",
            "PB.2"
        };

        /// <summary>
        /// External interrupt 0 locations. Like the PWM3 and PWM5 tables, these only feed
        /// InitializePins and take no part in the IO load and save loops, which use GetPwmPins.
        /// </summary>
        private static List<string> _extInt0Pins = new List<string>()
        {
            "PA.4",
            "PB.0",
            "PB.5"
        };

        private static List<string> _extInt0Pins_E62D = new List<string>()
        {
            "",
            "PB.0",
            "PB.4"
        };

        /// <summary>
        /// Rows follow the fixed order PWM1, PWM2, PWM3, PWM4, PWM5, EXT INT0, which is how
        /// InitializePins indexes them; reordering rows would put pin texts on the wrong control.
        /// </summary>
        private static List<List<string>> _pinSet = new List<List<string>>()
        {
            _pwm1Pins,
            _pwm2Pins,
            _pwm3Pins,
            _pwm4Pins,
            _pwm5Pins,
            _extInt0Pins
        };

        /// <summary>
        /// Same row order for the NY8BE62D mapping. PwmMappingChanged compares _currentPinSet
        /// against this list and _pinSet by reference.
        /// </summary>
        private static List<List<string>> _pinSet_E62D = new List<List<string>>()
        {
            _pwm1Pins_E62D,
            _pwm2Pins_E62D,
            _pwm3Pins_E62D,
            _pwm4Pins_E62D,
            _pwm5Pins_E62D,
            _extInt0Pins_E62D
        };

        /// <summary>
        /// Default option for each row of _pinSet, in the same row order. InitializePins writes
        /// each entry to both DefaultOption and Option; for example, PWM1 defaults to OptionOne,
        /// whose text is PA.3.
        /// </summary>
        private static List<OptionSelect> _defaultSet = new List<OptionSelect>()
        {
            OptionSelect.OptionOne,
            OptionSelect.OptionTwo,
            OptionSelect.OptionTwo,
            OptionSelect.OptionTwo,
            OptionSelect.OptionTwo,
            OptionSelect.OptionThree,
        };

        /// <summary>
        /// Defaults for the NY8BE62D mapping. Each one points at a non-empty entry of _pinSet_E62D;
        /// for example, PWM1 OptionThree is PB.1 and EXT INT0 OptionThree is PB.4.
        /// </summary>
        private static List<OptionSelect> _defaultSet_E62D = new List<OptionSelect>()
        {
            OptionSelect.OptionThree,
            OptionSelect.OptionOne,
            OptionSelect.OptionOne,
            OptionSelect.OptionThree,
            OptionSelect.OptionTwo,
            OptionSelect.OptionThree,
        };

        /// <summary>
        /// First full-bridge option text under the NY8BE62D mapping; the other mappings use the
        /// base _pwmDeadbandPins[0] instead.
        /// </summary>
        private static string _ccp1_E62D = "PB.2 / PA.5 / PA.2 / PA.4";

        /// <summary>
        /// Pin table last applied by PwmMappingChanged. It is null until the first call, so the
        /// call made from Load always initializes the pins.
        /// </summary>
        private List<List<string>> _currentPinSet;
        /// <summary>
        /// True only while Load runs CompatibleModeChanged. It makes that method take the
        /// oscillator, mapping and LVR values from the mask ROM instead of applying the
        /// compatible-mode defaults.
        /// </summary>
        private bool _initialize;
        /// <summary>
        /// Set for the duration of InitializePins, so the CheckPwmIntOptionStatus override returns
        /// early while all location options are being rewritten.
        /// </summary>
        private bool _skipPwmIntCheck;

        private Visibility _oscFreqVisibility;
        /// <summary>
        /// Visibility of the oscillator panel without a divider. CompatibleModeChanged collapses it
        /// when compatible mode is on and shows OscFrequencyWithDividerVm in its place; the setter
        /// notifies only on a real change.
        /// </summary>
        public Visibility OscFreqVisibility
        {
            get => _oscFreqVisibility;
            set
            {
                if (_oscFreqVisibility == value)
                {
                    return;
                }

                _oscFreqVisibility = value;
                RaisePropertyChanged(nameof(OscFreqVisibility));
            }
        }

        /// <summary>
        /// Raises a change notification only when the value differs; its backing field starts out
        /// Collapsed.
        /// </summary>
        public Visibility OscFreqWithDividerVisibility
        {
            get => _oscFreqWithDividerVisibility;
            set
            {
                if (_oscFreqWithDividerVisibility == value)
                {
                    return;
                }

                _oscFreqWithDividerVisibility = value;
                RaisePropertyChanged(nameof(OscFreqWithDividerVisibility));
            }
        }

        private Visibility _oscFreqWithDividerVisibility = Visibility.Collapsed;

        /// <summary>
        /// Oscillator editor with a frequency divider, used in NY8BE62D compatible mode; Save reads
        /// it only when the mapping body is NY8BE62D.
        /// </summary>
        public OscFrequencyViewModel OscFrequencyWithDividerVm { get; set; } = new OscFrequencyViewModel();

        /// <summary>
        /// Enable/disable switch for NY8BE62D compatible mode; Load sets its EnableStatusChanged
        /// callback to CompatibleModeChanged.
        /// </summary>
        public EnableDisableViewModel NY8BE62DCapatibleVm { get; set; } = new EnableDisableViewModel();

        public HwOptionNy8F2241ViewModel(IMicronMaskRom maskRom, MaskOptionWindowConfig config, bool isEngineerMode = false, bool isQuanenoEngineerMode = false)
            : base(maskRom, config, isEngineerMode, isQuanenoEngineerMode)
        {
        }

        protected override void Load(string filePath)
        {
            base.Load(filePath);
            // The 32 MHz choice is placed in row 3 of the standard oscillator panel.
            OscFrequencyVm.MHz_32_Visibility = Visibility.Visible;
            OscFrequencyVm.MHz_32_Row = 3;
            // For NY8BA7C the IVRC frequency choice and the compatible switch are hidden, and only
            // for it is the built-in capacitor control shown.
            OscFrequencyVm.IVRCFreqVisibility = _maskRom.Id == MaskRomId.NY8BA7C ? Visibility.Collapsed : Visibility.Visible;

            // These defaults are replaced shortly after by InitializePins, which sets
            // DefaultOption from _defaultSet or _defaultSet_E62D.
            Pwm1LocationVm.DefaultOption = OptionSelect.OptionOne;
            Pwm2LocationVm.DefaultOption = OptionSelect.OptionTwo;
            Pwm4LocationVm.DefaultOption = OptionSelect.OptionTwo;
            PwmDeadbandLocationVm.OptionTwoText = CCP1Option2Text;
            // A full-bridge pair stored as Disable selects the second option (CCP1Option2Text);
            // Save applies the inverse mapping.
            PwmDeadbandLocationVm.Option = _maskRom.UsingDefaultFullBridgePair == OptionSwitch.Disable ? OptionSelect.OptionTwo : OptionSelect.OptionOne;

            PwmMappingVm.FirstBodyName = _pwmMappingOptions[0];
            PwmMappingVm.SecondBodyName = _pwmMappingOptions[1];
            PwmMappingVm.ThirdBodyName = _pwmMappingOptions[2];
            PwmMappingVm.CurrentBodyName = _maskRom.Id.ToString();
            PwmMappingVm.ThirdVisibility = Visibility.Visible;
            // The callback is attached after Option is set, and PwmMappingChanged is then called
            // directly, so the pin texts and defaults exist before the IO group is built.
            PwmMappingVm.Option = GetPwmMappingOption();
            PwmMappingVm.OptionChangedAction = new System.Action(PwmMappingChanged);
            PwmMappingChanged();

            // The group is rebuilt only after the pin set is chosen. CreateIoModelGroup reads the
            // mapping through GetPwmPins and overwrites the default location options with those of
            // pins whose PWM output is enabled; running it earlier would let InitializePins reset
            // them.
            IoModelGroup.Clear();
            CreateIoModelGroup(_maskRom);

            NY8BE62DCapatibleVm.ControlVisibility = _maskRom.Id == MaskRomId.NY8BA7C ? Visibility.Collapsed : Visibility.Visible;
            NY8BE62DCapatibleVm.HeaderText = NY8BE62DCompatibleHeader;
            // Compatible mode is on exactly when the stored mapping body is NY8BE62D; Save stores
            // the body from the mapping option, which completes the round trip.
            NY8BE62DCapatibleVm.Option = _maskRom.PwmMappingBody == MaskRomId.NY8BE62D ? OptionSwitch.Enable : OptionSwitch.Disable;
            NY8BE62DCapatibleVm.DefaultOption = OptionSwitch.Disable;
            NY8BE62DCapatibleVm.EnableStatusChanged = new System.Action(CompatibleModeChanged);

            // _initialize brackets this call so CompatibleModeChanged restores stored values;
            // later user toggles run it with the flag false and get the defaults.
            _initialize = true;
            CompatibleModeChanged();
            _initialize = false;

            BuildInCapVm.ControlVisibility = _maskRom.Id == MaskRomId.NY8BA7C ? Visibility.Visible : Visibility.Collapsed;
            BuildInCapVm.BuildInCap = _maskRom.ELxtBuildInCap;
        }

        /// <summary>
        /// Chooses which drive/sink choices are visible for a pin and which one is selected. Ultra
        /// replaces the large-drive-ultra-sink choice when the pin supports it, and Super is added
        /// when supported. Selection follows a fixed priority, so a pin with Ultra support,
        /// UltraSink on and LargeSink on loads as Ultra.
        /// </summary>
        protected override void CustomLoadIoModel(IoModel model, NY8MicronPin pin, List<MicronPinFunction> functionList)
        {
            model.SinkVisibility = Visibility.Visible;
            model.SmallSinkVisibility = Visibility.Collapsed;
            model.LargeDriveUltraSinkVisibility = Visibility.Visible;
            model.UltraDriveSinkVisibility = Visibility.Collapsed;
            model.SuperDriveSinkVisibility = Visibility.Collapsed;

            if (pin.Supports(MicronPinFunction.Ultra))
            {
                model.UltraDriveSinkVisibility = Visibility.Visible;
                model.LargeDriveUltraSinkVisibility = Visibility.Collapsed;
            }

            if (pin.Supports(MicronPinFunction.Super))
            {
                model.SuperDriveSinkVisibility = Visibility.Visible;
            }

            if (pin.Supports(MicronPinFunction.Ultra) && pin.UltraSink == OptionSwitch.Enable)
            {
                model.DriveSinkType = DriveSinkType.Ultra;
                return;
            }

            // Reached only when Ultra is unsupported or UltraSink is off. This case covers an
            // UltraSink flag on a pin without Ultra support.
            if (pin.UltraSink == OptionSwitch.Enable)
            {
                model.DriveSinkType = DriveSinkType.LargeDriveUltraSink;
                return;
            }

            if (pin.SuperSink == OptionSwitch.Enable)
            {
                model.DriveSinkType = DriveSinkType.Super;
                return;
            }

            if (pin.LargeSink == OptionSwitch.Enable)
            {
                model.DriveSinkType = DriveSinkType.LargeDriveSink;
                return;
            }

            model.DriveSinkType = DriveSinkType.Normal;
        }

        protected override void Save(string filePath)
        {
            // Runs first, so the fields below override whatever base.Save wrote; the PWM deadband
            // pair is always stored as Disable here.
            base.Save(filePath);
            _maskRom.UsingDefaultPwmDeadbandPair = OptionSwitch.Disable;
            _maskRom.UsingDefaultFullBridgePair = PwmDeadbandLocationVm.Option == OptionSelect.OptionTwo ? OptionSwitch.Disable : OptionSwitch.Enable;
            // The mapping body comes from the radio option: OptionTwo gives NY8BM62D, OptionThree
            // gives NY8BE62D, and anything else gives NY8BE64A.
            _maskRom.PwmMappingBody = GetIdFromOptionSelect();

            // Oscillator values from the divider panel are written only for the NY8BE62D body; for
            // other bodies these fields stay as base.Save left them.
            if (_maskRom.PwmMappingBody == MaskRomId.NY8BE62D)
            {
                _maskRom.HighOsc = OscFrequencyWithDividerVm.HighOsc;
                _maskRom.InstructionClock = OscFrequencyWithDividerVm.InstructionClock;
                if (_maskRom.HighOsc == OscMode.IVRC)
                {
                    // The divider converts back to an IRC frequency, e.g. D2 gives M016.
                    // ConvertFromVHRC splits the chosen frequency into a stored frequency and a
                    // special flag, e.g. M19P2 gives M20P8 with SpecialIVRCFreq Enable.
                    _maskRom.IrcFreq = ConvertFromFrequencyDivider(OscFrequencyWithDividerVm.HighIrcFreqWithDividerVm.FreqDivider);
                    ConvertFromVHRC(
                        OscFrequencyWithDividerVm.HighIrcFreqWithDividerVm.HighIrcFreq, 
                        out var freq, 
                        out var isSpecialFreq);
                    _maskRom.IVRCFreq = freq;
                    _maskRom.SpecialIVRCFreq = isSpecialFreq;
                }
            }

            _maskRom.ELxtBuildInCap = BuildInCapVm.BuildInCap;
        }

        /// <summary>
        /// After the base builds the group, selects the PWM1, PWM2 and PWM4 location options from
        /// pins whose PWM output is enabled. Pin names are built as the port string, a dot and the
        /// feet number, to match the table entries.
        /// </summary>
        protected override void CreateIoModelGroup(NY8MaskRom maskRom)
        {
            base.CreateIoModelGroup(maskRom);
            // Takes the first _pwmInt0Mapping key for NY8BE64A and the second for any other body.
            // Only its Item2 (PWM2) and Item3 (PWM4) are used below, and an option equal to them
            // is not applied, so the option set by InitializePins stays.
            var originalPwmPin = _pwmInt0Mapping.Keys.ToList()[maskRom.PwmMappingBody == MaskRomId.NY8BE64A ? 0 : 1];

            GetPwmPins(out var pwm1Pins, out var pwm2Pins, out var pwm4Pins);

            for (var i = 0; i < maskRom.Pins.Count; i++)
            {
                if (!(maskRom.Pins[i] is NY8MicronPin pin))
                {
                    continue;
                }

                var pinName = $"{ConvertUtility.GetPortString(pin.Port)}.{pin.Feet}";
                if (pwm1Pins.Contains(pinName) && pin.PwmOutput == OptionSwitch.Enable)
                {
                    // Example: under the NY8BE64A or NY8BM62D mapping, PA.5 with PWM output on is
                    // index 1 in _pwm1Pins, so PWM1 gets OptionSelectByIndex[1]. If several PWM1
                    // pins are enabled, the last one in Pins wins.
                    Pwm1LocationVm.Option = OptionSelectByIndex[pwm1Pins.IndexOf(pinName)];
                }

                if (pwm2Pins.Contains(pinName) && pin.PwmOutput == OptionSwitch.Enable)
                {
                    var option = OptionSelectByIndex[pwm2Pins.IndexOf(pinName)];
                    if (originalPwmPin.Item2 != option)
                    {
                        Pwm2LocationVm.Option = option;
                    }
                }

                if (pwm4Pins.Contains(pinName) && pin.PwmOutput == OptionSwitch.Enable)
                {
                    var option = OptionSelectByIndex[pwm4Pins.IndexOf(pinName)];
                    if (originalPwmPin.Item3 != option)
                    {
                        Pwm4LocationVm.Option = option;
                    }
                }
            }
        }

        /// <summary>
        /// After the base saves the pins, turns PwmOutput on for the pins named by the selected
        /// PWM1 and PWM2 locations. Only pins still at Disable are considered, so an output enabled
        /// earlier is never cleared here, and a pin matching neither selection stays Disable.
        /// </summary>
        protected override void SaveIoModelGroup()
        {
            base.SaveIoModelGroup();

            for (var i = 0; i < _maskRom.Pins.Count; i++)
            {
                if (!(_maskRom.Pins[i] is NY8MicronPin pin))
                {
                    continue;
                }

                var pinName = $"{ConvertUtility.GetPortString(pin.Port)}.{pin.Feet}";
                // Called for each pin; GetPwmPins returns fresh copies of the tables for the
                // current mapping.
                GetPwmPins(out var pwm1Pins, out var pwm2Pins, out var pwm4Pins);
                if (pwm1Pins.Contains(pinName) && pin.PwmOutput == OptionSwitch.Disable)
                {
                    pin.PwmOutput = Pwm1LocationVm.Option == OptionSelectByIndex[pwm1Pins.IndexOf(pinName)]
                        ? OptionSwitch.Enable
                        : OptionSwitch.Disable;
                }

                if (pwm2Pins.Contains(pinName) && pin.PwmOutput == OptionSwitch.Disable)
                {
                    pin.PwmOutput = Pwm2LocationVm.Option == OptionSelectByIndex[pwm2Pins.IndexOf(pinName)]
                        ? OptionSwitch.Enable
                        : OptionSwitch.Disable;
                }
            }
        }

        /// <summary>
        /// Inverse of CustomLoadIoModel: each drive/sink type sets at most one of the three flags,
        /// and Normal clears all of them. Ultra and LargeDriveUltraSink both store UltraSink; on
        /// reload they are told apart by whether the pin supports Ultra.
        /// </summary>
        protected override void CustomSaveIoModel(IoModel model, NY8MicronPin pin)
        {
            pin.LargeSink = model.DriveSinkType == DriveSinkType.LargeDriveSink ? OptionSwitch.Enable : OptionSwitch.Disable;
            pin.UltraSink = model.DriveSinkType == DriveSinkType.Ultra || model.DriveSinkType == DriveSinkType.LargeDriveUltraSink ? OptionSwitch.Enable : OptionSwitch.Disable;
            pin.SuperSink = model.DriveSinkType == DriveSinkType.Super ? OptionSwitch.Enable : OptionSwitch.Disable;
        }

        /// <summary>
        /// After the base update, recomputes the LVR choices from the divider oscillator panel, but
        /// only in compatible mode. It is also that panel's OscFrequencyChangeAction, so it reruns
        /// on each oscillator edit; the frequency and divider inputs are enabled only for IVRC.
        /// </summary>
        protected override void ChangeLvrVoltageStatus()
        {
            base.ChangeLvrVoltageStatus();

            if (NY8BE62DCapatibleVm.Option == OptionSwitch.Enable)
            {
                OscFrequencyWithDividerVm.HighIrcFreqWithDividerVm.FrequencyIsEnable = OscFrequencyWithDividerVm.HighOsc == OscMode.IVRC;
                OscFrequencyWithDividerVm.HighIrcFreqWithDividerVm.DividerIsEnable = OscFrequencyWithDividerVm.HighOsc == OscMode.IVRC;

                if (OscFrequencyWithDividerVm.HighOsc == OscMode.IVRC)
                {
                    OscFrequencyWithDividerVm.HighCrystal = IrcFreq.M008;
                    // Without an NY8BE62D table nothing else changes here, not even the frequency
                    // text.
                    if (!LvrIrcTableMapping.TryGetValue(MaskRomId.NY8BE62D, out var table))
                    {
                        return;
                    }

                    // A frequency missing from the table enables all eleven LVR levels and
                    // defaults to LVR1_7, except that M004 with X2_RC disables the first level.
                    // WarningVoltage is left unchanged on this path.
                    if (!table.TryGetValue(OscFrequencyWithDividerVm.HighIrcFreqWithDividerVm.HighIrcFreq, out var configArray))
                    {
                        // process without table
                        var enableTable = new[]
                        {
                            true,
                            true,
                            true,
                            true,
                            true,
                            true,
                            true,
                            true,
                            true,
                            true,
                            true
                        };
                        if (OscFrequencyWithDividerVm.HighIrcFreq == IrcFreq.M004 &&
                            OscFrequencyWithDividerVm.InstructionClock == InstructionClockSelection.X2_RC)
                        {
                            enableTable[0] = false;
                        }

                        LvrVm.SetLvrEnable(enableTable);
                        LvrVm.LvrVoltage = LvrVoltage.LVR1_7;
                        LvrVm.DefaultVoltage = LvrVoltage.LVR1_7;
                    }
                    else
                    {
                        // Each table row holds two entries per divider: the index is the divider's
                        // integer value times 2, plus 1 for X4_RC. For example, a divider with
                        // integer value 2 reads entry 5 under X4_RC and entry 4 under any other
                        // clock.
                        var index = ((int)OscFrequencyWithDividerVm.HighIrcFreqWithDividerVm.FreqDivider * 2) +
                                    (OscFrequencyWithDividerVm.InstructionClock == InstructionClockSelection.X4_RC ? 1 : 0);

                        var config = configArray[index];
                        LvrVm.SetLvrEnable(config.EnableTable);
                        LvrVm.LvrVoltage = config.DefaultLvr;
                        LvrVm.DefaultVoltage = config.DefaultLvr;
                        LvrVm.WarningVoltage = config.WarningLvr;
                    }

                    // Shows the divided frequency next to the divider; see
                    // GetHighIRCFrequencyText.
                    OscFrequencyWithDividerVm.HighIrcFreqWithDividerVm.HighIRCFrequencyText = GetHighIRCFrequencyText();
                }
            }
        }

        /// <summary>
        /// Maps the stored mapping body to a radio option; any body other than NY8BE62D or NY8BM62D
        /// gives OptionOne.
        /// </summary>
        private OptionSelect GetPwmMappingOption()
        {
            if (_maskRom.PwmMappingBody == MaskRomId.NY8BE62D)
            {
                return OptionSelect.OptionThree;
            }

            if (_maskRom.PwmMappingBody == MaskRomId.NY8BM62D)
            {
                return OptionSelect.OptionTwo;
            }

            return OptionSelect.OptionOne;
        }

        /// <summary>
        /// Inverse of GetPwmMappingOption, used by Save; any option other than two or three yields
        /// NY8BE64A.
        /// </summary>
        private MaskRomId GetIdFromOptionSelect()
        {
            if (PwmMappingVm.Option == OptionSelect.OptionTwo)
            {
                return MaskRomId.NY8BM62D;
            }

            if (PwmMappingVm.Option == OptionSelect.OptionThree)
            {
                return MaskRomId.NY8BE62D;
            }

            return MaskRomId.NY8BE64A;
        }

        /// <summary>
        /// Switches between the standard and NY8BE62D pin tables when the mapping option crosses
        /// that boundary. Moving between OptionOne and OptionTwo keeps the same table and returns
        /// early, so user picks survive. A real switch resets every location option to its defaults
        /// and updates the first full-bridge text.
        /// </summary>
        private void PwmMappingChanged()
        {
            if (PwmMappingVm.Option == OptionSelect.OptionThree)
            {
                if (_currentPinSet == _pinSet_E62D)
                {
                    return;
                }

                _currentPinSet = _pinSet_E62D;
                InitializePins();
                PwmDeadbandLocationVm.OptionOneText = _ccp1_E62D;
            }
            else
            {
                if (_currentPinSet == _pinSet)
                {
                    return;
                }

                _currentPinSet = _pinSet;
                InitializePins();
                PwmDeadbandLocationVm.OptionOneText = _pwmDeadbandPins[0];
                // Only the standard tables run the PWM/INT check here; the override skips it under
                // OptionThree anyway.
                CheckPwmIntOptionStatus();
            }
        }

        /// <summary>
        /// Fills the six location controls from the table for the current mapping. Each text comes
        /// from [row][option], an option with empty text is disabled, and DefaultOption and Option
        /// are reset from the row's default. The table is chosen from PwmMappingVm.Option, not from
        /// _currentPinSet, so callers set that option first.
        /// </summary>
        private void InitializePins()
        {
            List<List<string>> pinSet;
            List<OptionSelect> orgSet;
            if (PwmMappingVm.Option == OptionSelect.OptionThree)
            {
                pinSet = _pinSet_E62D;
                orgSet = _defaultSet_E62D;
            }
            else
            {
                pinSet = _pinSet;
                orgSet = _defaultSet;
            }

            _skipPwmIntCheck = true;

            Pwm1LocationVm.OptionOneText = pinSet[0][0];
            Pwm1LocationVm.OptionOneEnabled = !string.IsNullOrEmpty(Pwm1LocationVm.OptionOneText);
            Pwm1LocationVm.OptionTwoText = pinSet[0][1];
            Pwm1LocationVm.OptionTwoEnabled = !string.IsNullOrEmpty(Pwm1LocationVm.OptionTwoText);
            Pwm1LocationVm.OptionThreeText = pinSet[0][2];
            Pwm1LocationVm.OptionThreeEnabled = !string.IsNullOrEmpty(Pwm1LocationVm.OptionThreeText);
            Pwm1LocationVm.OptionFourText = pinSet[0][3];
            Pwm1LocationVm.OptionFourEnabled = !string.IsNullOrEmpty(Pwm1LocationVm.OptionFourText);
            Pwm1LocationVm.DefaultOption = orgSet[0];
            Pwm1LocationVm.Option = orgSet[0];

            Pwm2LocationVm.OptionOneText = pinSet[1][0];
            Pwm2LocationVm.OptionOneEnabled = !string.IsNullOrEmpty(Pwm2LocationVm.OptionOneText);
            Pwm2LocationVm.OptionTwoText = pinSet[1][1];
            Pwm2LocationVm.OptionTwoEnabled = !string.IsNullOrEmpty(Pwm2LocationVm.OptionTwoText);
            Pwm2LocationVm.OptionThreeText = pinSet[1][2];
            Pwm2LocationVm.OptionThreeEnabled = !string.IsNullOrEmpty(Pwm2LocationVm.OptionThreeText);
            Pwm2LocationVm.OptionFourText = pinSet[1][3];
            Pwm2LocationVm.OptionFourEnabled = !string.IsNullOrEmpty(Pwm2LocationVm.OptionFourText);
            Pwm2LocationVm.DefaultOption = orgSet[1];
            Pwm2LocationVm.Option = orgSet[1];

            Pwm3LocationVm.OptionOneText = pinSet[2][0];
            Pwm3LocationVm.OptionOneEnabled = !string.IsNullOrEmpty(Pwm3LocationVm.OptionOneText);
            Pwm3LocationVm.OptionTwoText = pinSet[2][1];
            Pwm3LocationVm.OptionTwoEnabled = !string.IsNullOrEmpty(Pwm3LocationVm.OptionTwoText);
            Pwm3LocationVm.OptionThreeText = pinSet[2][2];
            Pwm3LocationVm.OptionThreeEnabled = !string.IsNullOrEmpty(Pwm3LocationVm.OptionThreeText);
            Pwm3LocationVm.DefaultOption = orgSet[2];
            Pwm3LocationVm.Option = orgSet[2];

            Pwm4LocationVm.OptionOneText = pinSet[3][0];
            Pwm4LocationVm.OptionOneEnabled = !string.IsNullOrEmpty(Pwm4LocationVm.OptionOneText);
            Pwm4LocationVm.OptionTwoText = pinSet[3][1];
            Pwm4LocationVm.OptionTwoEnabled = !string.IsNullOrEmpty(Pwm4LocationVm.OptionTwoText);
            Pwm4LocationVm.OptionThreeText = pinSet[3][2];
            Pwm4LocationVm.OptionThreeEnabled = !string.IsNullOrEmpty(Pwm4LocationVm.OptionThreeText);
            Pwm4LocationVm.DefaultOption = orgSet[3];
            Pwm4LocationVm.Option = orgSet[3];

            Pwm5LocationVm.OptionOneText = pinSet[4][0];
            Pwm5LocationVm.OptionOneEnabled = !string.IsNullOrEmpty(Pwm5LocationVm.OptionOneText);
            Pwm5LocationVm.OptionTwoText = pinSet[4][1];
            Pwm5LocationVm.OptionTwoEnabled = !string.IsNullOrEmpty(Pwm5LocationVm.OptionTwoText);
            Pwm5LocationVm.DefaultOption = orgSet[4];
            Pwm5LocationVm.Option = orgSet[4];

            ExtInt0LocationVm.OptionOneText = pinSet[5][0];
            ExtInt0LocationVm.OptionOneEnabled = !string.IsNullOrEmpty(ExtInt0LocationVm.OptionOneText);
            ExtInt0LocationVm.OptionTwoText = pinSet[5][1];
            ExtInt0LocationVm.OptionTwoEnabled = !string.IsNullOrEmpty(ExtInt0LocationVm.OptionTwoText);
            ExtInt0LocationVm.OptionThreeText = pinSet[5][2];
            ExtInt0LocationVm.OptionThreeEnabled = !string.IsNullOrEmpty(ExtInt0LocationVm.OptionThreeText);
            ExtInt0LocationVm.DefaultOption = orgSet[5];
            ExtInt0LocationVm.Option = orgSet[5];

            _skipPwmIntCheck = false;
        }

        /// <summary>
        /// Copies of the PWM1, PWM2 and PWM4 tables for the current mapping option; only these
        /// three take part in loading and saving PWM output pins.
        /// </summary>
        private void GetPwmPins(out List<string> pwm1Pins, out List<string> pwm2Pins, out List<string> pwm4Pins)
        {
            pwm1Pins = new List<string>(PwmMappingVm.Option == OptionSelect.OptionThree ? _pwm1Pins_E62D : _pwm1Pins);
            pwm2Pins = new List<string>(PwmMappingVm.Option == OptionSelect.OptionThree ? _pwm2Pins_E62D : _pwm2Pins);
            pwm4Pins = new List<string>(PwmMappingVm.Option == OptionSelect.OptionThree ? _pwm4Pins_E62D : _pwm4Pins);
        }

        /// <summary>
        /// Turning compatible mode on shows the divider oscillator panel and forces mapping
        /// OptionThree, with only the third body selectable. It then restores oscillator settings
        /// from the mask ROM, or applies IVRC, X4_RC, D4 and M016 on a user toggle. Turning it off
        /// shows the standard panel and enables bodies one and two. NY8BA7C keeps all three bodies
        /// enabled either way.
        /// </summary>
        private void CompatibleModeChanged()
        {
            if (NY8BE62DCapatibleVm.Option == OptionSwitch.Enable)
            {
                OscFreqVisibility = Visibility.Collapsed;
                OscFrequencyWithDividerVm.ControlVisibility = Visibility.Visible;
                PwmMappingVm.Option = OptionSelect.OptionThree;
                PwmMappingVm.FirstBodyEnabled = false;
                PwmMappingVm.SecondBodyEnabled = false;
                PwmMappingVm.ThirdBodyEnabled = true;

                OscFrequencyWithDividerVm.HighIrcFreqVisibility = Visibility.Collapsed;
                OscFrequencyWithDividerVm.HighIrcFreqWithDividerVm.FrequencyIsEnable = true;
                OscFrequencyWithDividerVm.HighIrcFreqWithDividerVm.DividerIsEnable = true;
                OscFrequencyWithDividerVm.HighIrcFreqWithDividerVm.ControlVisibility = Visibility.Visible;
                OscFrequencyWithDividerVm.DividerBorderVisibility = Visibility.Visible;
                OscFrequencyWithDividerVm.HighOsc = _initialize ? _maskRom.HighOsc : OscMode.IVRC;
                OscFrequencyWithDividerVm.InstructionClock = _initialize ? _maskRom.InstructionClock : InstructionClockSelection.X4_RC;
                // The stored IrcFreq becomes a divider, and IVRCFreq with its special flag becomes
                // the displayed frequency, reversing Save. For example, IrcFreq M008 gives D4, and
                // IVRCFreq M13P6 with the flag Enable gives M14P4.
                OscFrequencyWithDividerVm.HighIrcFreqWithDividerVm.FreqDivider = _initialize ? ConvertFromIrcFreq(_maskRom.IrcFreq) : FrequencyDivider.D4;
                OscFrequencyWithDividerVm.HighIrcFreqWithDividerVm.HighIrcFreq = _initialize ? ConvertToVHRC(_maskRom.IVRCFreq, _maskRom.SpecialIVRCFreq) : IrcFreq.M016;
                // Registered so that later oscillator edits recompute the LVR choices.
                OscFrequencyWithDividerVm.OscFrequencyChangeAction = new System.Action(ChangeLvrVoltageStatus);
                // ChangeLvrVoltageStatus may replace LvrVoltage with a table default. During load
                // the stored voltage is put back; a user toggle keeps the new default.
                var lvrVoltage = LvrVm.LvrVoltage;
                ChangeLvrVoltageStatus();
                if (_initialize)
                {
                    LvrVm.LvrVoltage = lvrVoltage;
                }
            }
            else
            {
                OscFreqVisibility = Visibility.Visible;
                OscFrequencyWithDividerVm.ControlVisibility = Visibility.Collapsed;
                // During load the stored body is selected; a user toggle off falls back to
                // OptionOne.
                PwmMappingVm.Option = _initialize ? GetPwmMappingOption() : OptionSelect.OptionOne;
                PwmMappingVm.FirstBodyEnabled = true;
                PwmMappingVm.SecondBodyEnabled = true;
                PwmMappingVm.ThirdBodyEnabled = false;
                var lvrVoltage = LvrVm.LvrVoltage;
                ChangeLvrVoltageStatus();
                if (_initialize)
                {
                    LvrVm.LvrVoltage = lvrVoltage;
                }
            }

            if (_maskRom.Id == MaskRomId.NY8BA7C)
            {
                PwmMappingVm.FirstBodyEnabled = true;
                PwmMappingVm.SecondBodyEnabled = true;
                PwmMappingVm.ThirdBodyEnabled = true;
            }
        }

        /// <summary>
        /// Divides the chosen IRC frequency in MHz by the divider, so M016 with D4 gives "= 4 MHz"
        /// and M19P2 with D2 gives "= 9.6 MHz". Results below 1 MHz are multiplied by 1000 and
        /// shown in KHz, and an unlisted divider or frequency gives an empty string.
        /// </summary>
        private string GetHighIRCFrequencyText()
        {
            int divider;
            switch (OscFrequencyWithDividerVm.HighIrcFreqWithDividerVm.FreqDivider)
            {
                case FrequencyDivider.None:
                    divider = 1;
                    break;
                case FrequencyDivider.D2:
                    divider = 2;
                    break;
                case FrequencyDivider.D4:
                    divider = 4;
                    break;
                case FrequencyDivider.D8:
                    divider = 8;
                    break;
                case FrequencyDivider.D16:
                    divider = 16;
                    break;
                default:
                    return string.Empty;
            }

            double ircFreq;
            switch (OscFrequencyWithDividerVm.HighIrcFreqWithDividerVm.HighIrcFreq)
            {
                case IrcFreq.M13P6:
                    ircFreq = 13.6;
                    break;
                case IrcFreq.M14P4:
                    ircFreq = 14.4;
                    break;
                case IrcFreq.M016:
                    ircFreq = 16;
                    break;
                case IrcFreq.M19P2:
                    ircFreq = 19.2;
                    break;
                case IrcFreq.M20P8:
                    ircFreq = 20.8;
                    break;
                default:
                    return string.Empty;
            }

            double convertFreq = ircFreq / divider;
            var unitText = "MHz";
            if (convertFreq < 1)
            {
                convertFreq *= 1000;
                unitText = "KHz";
            }

            return $"= {convertFreq} {unitText}";
        }

        /// <summary>
        /// Inverse of ConvertFromFrequencyDivider for M024, M016, M008, M004 and M002; any other
        /// stored frequency falls back to D4.
        /// </summary>
        private FrequencyDivider ConvertFromIrcFreq(IrcFreq ircFreq)
        {
            switch (ircFreq)
            {
                case IrcFreq.M024:
                    return FrequencyDivider.None;
                case IrcFreq.M002:
                    return FrequencyDivider.D16;
                case IrcFreq.M004:
                    return FrequencyDivider.D8;
                case IrcFreq.M008:
                    return FrequencyDivider.D4;
                case IrcFreq.M016:
                    return FrequencyDivider.D2;
                default:
                    return FrequencyDivider.D4;
            }
        }

        /// <summary>
        /// Converts a divider to the stored IRC frequency; D4 and any unlisted divider give M008.
        /// </summary>
        private IrcFreq ConvertFromFrequencyDivider(FrequencyDivider divider)
        {
            switch (divider)
            {
                case FrequencyDivider.None:
                    return IrcFreq.M024;
                case FrequencyDivider.D2:
                    return IrcFreq.M016;
                case FrequencyDivider.D8:
                    return IrcFreq.M004;
                case FrequencyDivider.D16:
                    return IrcFreq.M002;
                default:
                    return IrcFreq.M008;
            }
        }

        /// <summary>
        /// With the special flag on, a stored M13P6 is shown as M14P4 and M20P8 as M19P2; other
        /// frequencies, or a flag at Disable, pass through unchanged.
        /// </summary>
        private IrcFreq ConvertToVHRC(IrcFreq vHrcFreq, OptionSwitch specialFreq)
        {
            if (specialFreq == OptionSwitch.Disable)
            {
                return vHrcFreq;
            }

            switch (vHrcFreq)
            {
                case IrcFreq.M13P6:
                    return IrcFreq.M14P4;
                case IrcFreq.M20P8:
                    return IrcFreq.M19P2;
                default:
                    return vHrcFreq;
            }
        }

        /// <summary>
        /// Inverse of ConvertToVHRC, used by Save: M14P4 and M19P2 are stored as M13P6 and M20P8
        /// with the special flag Enable; every other frequency is stored as is with the flag
        /// Disable.
        /// </summary>
        private void ConvertFromVHRC(IrcFreq vHrcFreq, out IrcFreq targetFreq, out OptionSwitch specialFreq)
        {
            switch (vHrcFreq)
            {
                case IrcFreq.M13P6:
                    targetFreq = IrcFreq.M13P6;
                    specialFreq = OptionSwitch.Disable;
                    break;
                case IrcFreq.M14P4:
                    targetFreq = IrcFreq.M13P6;
                    specialFreq = OptionSwitch.Enable;
                    break;
                case IrcFreq.M20P8:
                    targetFreq = IrcFreq.M20P8;
                    specialFreq = OptionSwitch.Disable;
                    break;
                case IrcFreq.M19P2:
                    targetFreq = IrcFreq.M20P8;
                    specialFreq = OptionSwitch.Enable;
                    break;
                default:
                    targetFreq = vHrcFreq;
                    specialFreq = OptionSwitch.Disable;
                    break;
            }
        }

        /// <summary>
        /// Skips the base check for the NY8BE62D mapping and while InitializePins is resetting the
        /// options.
        /// </summary>
        internal override void CheckPwmIntOptionStatus()
        {
            if (PwmMappingVm.Option == OptionSelect.OptionThree || _skipPwmIntCheck)
            {
                return;
            }

            base.CheckPwmIntOptionStatus();
        }
    }
}
