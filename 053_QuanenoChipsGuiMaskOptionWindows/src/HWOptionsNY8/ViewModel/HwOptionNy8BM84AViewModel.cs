/*
 * Adds pin-location, sink-drive, EEPROM, ISP and low-voltage-reset options on top of the inherited
 * NY8 mask option view model. Each static pin list maps a pin key such as "PA.3" to an option by
 * its zero-based position, through OptionSelectByIndex. CreateIoModelGroup turns enabled pin flags
 * in the mask ROM into option selections, and SaveIoModelGroup turns those selections back into
 * per-pin Enable/Disable flags. Save copies the other option values into the shared _maskRom
 * before and after the base save. _pwmInt0Mapping ties the INT0, PWM2 and PWM4 choices together
 * for CheckPwmIntOptionStatus and for loading, and ChangeLvrVoltageStatus and GetLvrConfig look up
 * LVR settings by body id, oscillator frequency and instruction clock.
 */
using Quaneno.Chips.Gui.MaskOptionWindows.Common;
using Quaneno.Chips.Gui.MaskOptionWindows.Common.ViewModel;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.Model;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel.UserControls;
using Quaneno.Chips.Gui.Microns;
using Quaneno.Chips.Gui.Service;
using Quaneno.Core;
using Quaneno.Gui.Wpf.Core;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel
{
    public class HwOptionNy8BM84AViewModel: HwOptionNy8BM72AViewModel
    {
        #region SinkDriveLocation
        /// <summary>
        /// Candidate VREFH pins: on load and on save, position 0 stands for OptionOne and position
        /// 1 for OptionTwo of ExVhrefLocationVm.
        /// </summary>
        static List<string> _exVhrefPins = new List<string> { "PA.0", "PB.1" };
        #endregion

        #region PwmMapping
        static List<string> _pwmMappingOptions = new List<string>
        {
            "NY8BE64A", "NY8BM62D"
        };
        #endregion

        #region PWM1/2/3/4/5 Pin
        /// <summary>
        /// PA.4 and PB.3 appear in both the PWM2 and PWM4 lists, and no other pin is shared between
        /// PWM lists, which is why SaveIoModelGroup guards the PWM4 step. The list lengths of four
        /// and five match the four- and five-option view models declared below.
        /// </summary>
        static List<string> _pwm1Pins = new List<string> { "PA.3", "PA.5", "PB.1", "PB.5" };
        static List<string> _pwm2Pins = new List<string> { "PA.4", "PA.7", "PB.3", "PB.4", "PB.7" };
        static List<string> _pwm3Pins = new List<string> { "PA.2", "PA.6", "PB.0", "PB.6" };
        static List<string> _pwm4Pins = new List<string> { "PA.1", "PA.4", "PB.3", "PC.1", "PC.3" };
        static List<string> _pwm5Pins = new List<string> { "PA.0", "PB.2", "PC.0", "PC.2", "PC.5" };
        #endregion

        #region ExtInt and ExtCki
        /// <summary>
        /// The INT0, INT1 and INT2 lists share no pin, so the ExtIntInput flag of a pin is written
        /// by at most one of the three steps in SaveIoModelGroup.
        /// </summary>
        static List<string> _extInt0Pins = new List<string> { "PA.4", "PB.0", "PB.4" };
        static List<string> _extInt1Pins = new List<string> { "PA.3", "PB.1" };
        /// <summary>
        /// A pin key is always built as "x.y" and so contains a dot; "Disable" can never match, and
        /// only PA.5 takes part, with OptionTwo standing for this second entry.
        /// </summary>
        static List<string> _extInt2Pins = new List<string> { "PA.5", "Disable" };
        static List<string> _extClkPins = new List<string> { "PA.1", "PA.2" };
        #endregion

        #region IR Output Pin
        static List<string> _irPins = new List<string> { "PA.3", "PB.1" };
        #endregion

        #region Comparator Input Pin
        /// <summary>
        /// Each entry holds the four comparator inputs of one option, separated by " / ". PA.2 and
        /// PA.3 are in both entries, so Cmp0PadOptionChanged only swaps PA.0/PA.1 against
        /// PA.4/PB.3.
        /// </summary>
        static List<string> _cmp0Pins = new List<string> { "PA.0 / PA.1 / PA.2 / PA.3", "PA.2 / PA.3 / PA.4 / PB.3" };
        #endregion

        #region Uart
        static List<string> _uartPins = new List<string> {"PB.7 / PB.6", "PB.0 / PB.1"};
        #endregion
        #region I2C
        static List<string> _i2CPins = new List<string> { "PB.4 / PB.5", "PC.2 / PC.3" };
        #endregion

        /// <summary>
        /// Keyed by (INT0, PWM2, PWM4) option triples, with the value listing, in the same order,
        /// the options to disable when that key matches. The two entries mirror each other: key 0
        /// (Two, One, Three) maps to (One, Three, Two), and key 1 is the reverse. A key's position
        /// in Keys enumeration is used as the index in CheckPwmIntOptionStatus and
        /// CreateIoModelGroup, and for the tooltip pin names.
        /// </summary>
        internal static Dictionary<Tuple<OptionSelect, OptionSelect, OptionSelect>, Tuple<OptionSelect, OptionSelect, OptionSelect>> _pwmInt0Mapping = new Dictionary<Tuple<OptionSelect, OptionSelect, OptionSelect>, Tuple<OptionSelect, OptionSelect, OptionSelect>>
                                            {
                                                {
                                                    Tuple.Create(OptionSelect.OptionTwo,OptionSelect.OptionOne,OptionSelect.OptionThree),
                                                    Tuple.Create(OptionSelect.OptionOne,OptionSelect.OptionThree,OptionSelect.OptionTwo)
                                                },
                                                {
                                                    Tuple.Create(OptionSelect.OptionOne,OptionSelect.OptionThree,OptionSelect.OptionTwo),
                                                    Tuple.Create(OptionSelect.OptionTwo,OptionSelect.OptionOne,OptionSelect.OptionThree)
                                                }
                                            };
        /// <summary>
        /// Each entry names four pins, separated by " / ", for one CCP1 deadband option; Save
        /// records OptionOne as the default pair.
        /// </summary>
        protected static List<string> _pwmDeadbandPins = new List<string>() { "PB.2 / PA.5 / PA.2 / PA.3", "PC.4 / PA.1 / PA.2 / PA.3" };

        #region Pwm Deadband
        protected const string PwmDeadbandLocationHeader = "CCP1 Pin";
        #endregion

        #region ISP
        const string ISPHeader = "ISP";
        #endregion

        /// <summary>
        /// Turns a zero-based position in any pin list into the option enum. Its five entries cover
        /// the longest lists (PWM2, PWM4, PWM5); a list with a sixth pin would throw
        /// IndexOutOfRangeException here.
        /// </summary>
        protected static OptionSelect[] OptionSelectByIndex = new[]
        {
            OptionSelect.OptionOne,
            OptionSelect.OptionTwo,
            OptionSelect.OptionThree,
            OptionSelect.OptionFour,
            OptionSelect.OptionFive
        };

        #region BodyName

        private string _bodyName;
        public string BodyName
        {
            get { return _bodyName; }
            set
            {
                if (_bodyName == value) return;
                _bodyName = value;
                RaisePropertyChanged(nameof(BodyName));
            }
        }
        #endregion

        #region ExVhrefLocation
        const string ExVhrefLocationHeader = "VREFH Pin";
        public CustomTwoOptionViewModel ExVhrefLocationVm { get; } = new CustomTwoOptionViewModel();

        #endregion

        #region IrLocationVm
        const string IrLocationHeader = "IR Output Pin";
        public CustomTwoOptionViewModel IrLocationVm { get; } = new CustomTwoOptionViewModel();

        #endregion

        #region Cmp0Location
        const string Cmp0LocationHeader = "Comparator Input Pin";
        public CustomTwoOptionViewModel Cmp0LocationVm { get; } = new CustomTwoOptionViewModel();

        #endregion

        #region PwmMappingVm
        public PwmMappingNY816BitViewModel PwmMappingVm { get; } = new PwmMappingNY816BitViewModel();

        #endregion

        #region Pwm1Location

        const string Pwm1LocationHeader = "PWM1 Output Pin";
        public CustomFourOptionViewModel Pwm1LocationVm { get; } = new CustomFourOptionViewModel();

        #endregion
        #region Pwm2Location
        const string Pwm2LocationHeader = "PWM2 Output Pin";
        public CustomFiveOptionViewModel Pwm2LocationVm { get; } = new CustomFiveOptionViewModel();

        #endregion
        #region Pwm3Location
        const string Pwm3LocationHeader = "PWM3 Output Pin";
        public CustomFourOptionViewModel Pwm3LocationVm { get; } = new CustomFourOptionViewModel();

        #endregion
        #region Pwm4Location
        const string Pwm4LocationHeader = "PWM4 Output Pin";
        public CustomFiveOptionViewModel Pwm4LocationVm { get; } = new CustomFiveOptionViewModel();

        #endregion
        #region Pwm5Location
        const string Pwm5LocationHeader = "PWM5 Output Pin";
        public CustomFiveOptionViewModel Pwm5LocationVm { get; } = new CustomFiveOptionViewModel();
        #endregion
        #region ExtInt0Location
        const string ExtInt0LocationHeader = "INT0 Input Pin";
        public CustomThreeOptionViewModel ExtInt0LocationVm { get; } = new CustomThreeOptionViewModel();

        #endregion

        #region ExtInt1Location

        const string ExtInt1LocationHeader = "INT1 Input Pin";

        #endregion
        #region ExtInt2Location

        const string ExtInt2LocationHeader = "INT2 Input Pin";

        #endregion

        #region ExtClkLocation

        const string ExtClkLocationHeader = "EX__CKI1 Input Pin";


        #endregion

        #region UartLocation
        const string UartLocationHeader = "UART Pin";
        public CustomTwoOptionViewModel UartLocationVm { get; } = new CustomTwoOptionViewModel();
        #endregion


        #region I2CLocation
        const string I2CLocationHeader = "IIC Pin";
        public CustomTwoOptionViewModel I2CLocationVm { get; } = new CustomTwoOptionViewModel();
        #endregion

        #region PwmDeadband

        public CustomTwoOptionViewModel PwmDeadbandLocationVm { get; } = new CustomTwoOptionViewModel();


        #endregion

        #region EEPROM Write Mode

        public CustomTwoOptionViewModel EEPROMWriteModeVm { get; } = new CustomTwoOptionViewModel();

        #endregion

        #region ISP
        public EnableDisableViewModel IspVm { get; } = new EnableDisableViewModel();

        #endregion

        public HwOptionNy8BM84AViewModel(IMicronMaskRom maskRom, MaskOptionWindowConfig config, bool isEngineerMode = false,bool isQuanenoEngineerMode = false) : base(maskRom, config, isEngineerMode,isQuanenoEngineerMode)
        {

        }
        /// <summary>
        /// The argument is evaluated before ChangeLvrVoltageStatus runs, so the caller's voltage
        /// survives the table lookup, which resets LvrVm.LvrVoltage. The enable table and default
        /// and warning voltages from the lookup are kept.
        /// </summary>
        void RestoreLvrVoltageStatus(LvrVoltage currentVoltage)
        {
            ChangeLvrVoltageStatus();
            LvrVm.LvrVoltage = currentVoltage;
        }

        /// <summary>
        /// When the low oscillator is IRC, the base text update is followed by a fresh LVR table
        /// lookup that keeps the currently selected voltage.
        /// </summary>
        protected override void GetInternalTimerSourceText()
        {
            base.GetInternalTimerSourceText();

            if (OscFrequencyVm.LowOsc == OscMode.Irc)
            {
                RestoreLvrVoltageStatus(LvrVm.LvrVoltage);
            }
        }

        /// <summary>
        /// Turns on the IR current and noise filter options and shows the start-up, clock sync,
        /// power-on clock, read-IO, crystal speed-up, Timer0 border and trigger-level controls,
        /// with "600 us" as the lowest start-up time label.
        /// </summary>
        protected override void LayoutChange()
        {
            IrCurrentVm.IsEnable = true;


            NoiseFilterVm.IsEnable = true;

            StartupTimeVm.LowestTimeTitle = "600 us";
            StartupTimeVm.LowTimeVisibility = Visibility.Visible;

            ExCkiSyncModeVm.ControlVisibility = Visibility.Visible;
            PowerOnClockVm.ControlVisibility = Visibility.Visible;
            ReadIoSourceVm.ControlVisibility = Visibility.Visible;
            Xtl32SpeedUpVm.ControlVisibility = Visibility.Visible;
            Timer0BorderVisibility = Visibility.Visible;
            TriggerLevelVm.ControlVisibility = Visibility.Visible;
        }

        /// <summary>
        /// Trigger levels and EEPROM write mode go into _maskRom before base.Save, and the IRC/IVRC
        /// frequencies and pin-group switches after it. Each two-option pin group is stored as a
        /// UsingDefault switch: OptionTwo gives Disable, and any other value, OptionOne included,
        /// gives Enable.
        /// </summary>
        protected override void Save(string filePath)
        {
            _maskRom.InputVoltageHighLevel = TriggerLevelVm.VIH;
            _maskRom.InputVoltageLowLevel = TriggerLevelVm.VIL;
            _maskRom.Schmit = TriggerLevelVm.Schmit;

            // OptionTwo selects Implicit; any other value gives Explicit.
            _maskRom.EEPROMWriteMode = (EEPROMWriteModeVm.Option == OptionSelect.OptionTwo) ? EEPROMWriteMode.Implicit : EEPROMWriteMode.Explicit;
            base.Save(filePath);

            _maskRom.IrcFreq = OscFrequencyVm.HighIrcFreq;
            _maskRom.IVRCFreq = OscFrequencyVm.IVRCFreq;
            //Cmp0
            _maskRom.UsingDefaultComparatorPad = (Cmp0LocationVm.Option == OptionSelect.OptionTwo) ? OptionSwitch.Disable : OptionSwitch.Enable;
            _maskRom.UsingDefaultUARTPins = (UartLocationVm.Option == OptionSelect.OptionTwo) ? OptionSwitch.Disable : OptionSwitch.Enable;
            _maskRom.UsingDefaultI2CPins = (I2CLocationVm.Option == OptionSelect.OptionTwo) ? OptionSwitch.Disable : OptionSwitch.Enable;
            _maskRom.UsingDefaultPwmDeadbandPair = (PwmDeadbandLocationVm.Option == OptionSelect.OptionTwo) ? OptionSwitch.Disable : OptionSwitch.Enable;
            // OptionTwo stores the UltraSink body and any other choice SuperSink;
            // CreateIoModelGroup reads this value back to choose its _pwmInt0Mapping key.
            _maskRom.PwmMappingBody = (PwmMappingVm.Option == OptionSelect.OptionTwo) ? MaskRomId.NY8BE64AUltraSink : MaskRomId.NY8BE64ASuperSink;
            _maskRom.IspFunciton = IspVm.Option;
        }

        /// <summary>
        /// Runs after the base class has built its groups. For each NY8MicronPin whose key is in a
        /// list and whose matching flag is Enable, the option at that pin's list position is
        /// selected. If several pins of one list are enabled, the last one in maskRom.Pins wins,
        /// and pins of other types are skipped.
        /// </summary>
        protected override void CreateIoModelGroup(NY8MaskRom maskRom)
        {
            base.CreateIoModelGroup(maskRom);

            // Takes key 1 when the body is UltraSink, otherwise key 0. Example: a SuperSink body
            // gives key (Two, One, Three), so a PWM2 pin on PA.4 (position 0, OptionOne) and a
            // PWM4 pin on PB.3 (position 2, OptionThree) are not applied below.
            var pair = _pwmInt0Mapping.Keys.ToList()[maskRom.PwmMappingBody == MaskRomId.NY8BE64AUltraSink? 1: 0];

            foreach (var pin in maskRom.Pins)
            {
                var item = pin as NY8MicronPin;
                if (item == null) continue;

                // Built in the same "port.pin" form as the static lists; a pin whose key is in no
                // list changes no option.
                var key = $"{item.Port.GetPortString()}.{item.Feet}";

                if (_exVhrefPins.Contains(key) && item.ExVHRef == OptionSwitch.Enable)
                {
                    ExVhrefLocationVm.Option = OptionSelectByIndex[_exVhrefPins.IndexOf(key)];
                }
                if (_irPins.Contains(key) && item.IrTx == OptionSwitch.Enable)
                {
                    IrLocationVm.Option = OptionSelectByIndex[_irPins.IndexOf(key)];
                }
                if(_extClkPins.Contains(key) && item.ExtClkInput == OptionSwitch.Enable)
                {
                    ExtClkLocationVm.Option = OptionSelectByIndex[_extClkPins.IndexOf(key)];
                }
                if (_extInt0Pins.Contains(key) && item.ExtIntInput == OptionSwitch.Enable)
                {
                    ExtInt0LocationVm.Option = OptionSelectByIndex[_extInt0Pins.IndexOf(key)];
                }
                if (_extInt1Pins.Contains(key) && item.ExtIntInput == OptionSwitch.Enable)
                {
                    ExtInt1LocationVm.Option = OptionSelectByIndex[_extInt1Pins.IndexOf(key)];
                }
                // Unlike the other groups, PA.5 sets INT2 even when its flag is off, and in that
                // case OptionTwo, the "Disable" entry, is selected.
                if (_extInt2Pins.Contains(key))
                {
                    ExtInt2LocationVm.Option = (item.ExtIntInput == OptionSwitch.Enable) ? OptionSelectByIndex[_extInt2Pins.IndexOf(key)] : OptionSelect.OptionTwo;
                }
                if (_pwm1Pins.Contains(key) && item.PwmOutput == OptionSwitch.Enable)
                {
                    Pwm1LocationVm.Option = OptionSelectByIndex[_pwm1Pins.IndexOf(key)];
                }
                if (_pwm2Pins.Contains(key) && item.PwmOutput == OptionSwitch.Enable)
                {
                    var temp = OptionSelectByIndex[_pwm2Pins.IndexOf(key)];
                    // A PWM2 position equal to the chosen key's PWM2 item is not loaded, so
                    // Pwm2LocationVm keeps its previous value in that case.
                    if (pair.Item2 != temp)
                    {
                        Pwm2LocationVm.Option = temp;
                    }
                }
                if (_pwm3Pins.Contains(key) && item.PwmOutput == OptionSwitch.Enable)
                {
                    Pwm3LocationVm.Option = OptionSelectByIndex[_pwm3Pins.IndexOf(key)];
                }
                if (_pwm4Pins.Contains(key) && item.PwmOutput == OptionSwitch.Enable)
                {
                    var temp = OptionSelectByIndex[_pwm4Pins.IndexOf(key)];
                    // Same rule for PWM4, checked against the key's third item.
                    if(pair.Item3 != temp)
                    {
                        Pwm4LocationVm.Option = temp;
                    }
                }
                if (_pwm5Pins.Contains(key) && item.PwmOutput == OptionSwitch.Enable)
                {
                    Pwm5LocationVm.Option = OptionSelectByIndex[_pwm5Pins.IndexOf(key)];
                }
            }
        }

        /// <summary>
        /// Runs after the base save. For each list that contains the pin's key, the flag becomes
        /// Enable only when the view model's option equals the option at that key's list position.
        /// Pins outside a list keep that flag as it was, except PwmOutput, which is cleared on
        /// every pin first.
        /// </summary>
        protected override void SaveIoModelGroup()
        {
            base.SaveIoModelGroup();


            foreach (var pin in _maskRom.Pins)
            {
                var item = pin as NY8MicronPin;
                if (item == null) continue;

                var key = $"{item.Port.GetPortString()}.{item.Feet}";

                // Clearing first makes a pin that is in no PWM list, or whose PWM option is not
                // chosen, end up disabled, and gives the guarded PWM4 step a known starting value.
                item.PwmOutput = OptionSwitch.Disable;

                if (_exVhrefPins.Contains(key))
                {
                    item.ExVHRef = (ExVhrefLocationVm.Option == OptionSelectByIndex[_exVhrefPins.IndexOf(key)]) ? OptionSwitch.Enable : OptionSwitch.Disable;
                }
                if (_irPins.Contains(key))
                {
                    item.IrTx = (IrLocationVm.Option == OptionSelectByIndex[_irPins.IndexOf(key)]) ? OptionSwitch.Enable : OptionSwitch.Disable;
                }
                if (_extClkPins.Contains(key))
                {
                    item.ExtClkInput = (ExtClkLocationVm.Option == OptionSelectByIndex[_extClkPins.IndexOf(key)]) ? OptionSwitch.Enable : OptionSwitch.Disable;

                }
                if (_extInt0Pins.Contains(key))
                {
                    item.ExtIntInput = (ExtInt0LocationVm.Option == OptionSelectByIndex[_extInt0Pins.IndexOf(key)]) ? OptionSwitch.Enable : OptionSwitch.Disable;

                }
                if (_extInt1Pins.Contains(key))
                {
                    item.ExtIntInput = (ExtInt1LocationVm.Option == OptionSelectByIndex[_extInt1Pins.IndexOf(key)]) ? OptionSwitch.Enable : OptionSwitch.Disable;
                }
                if (_extInt2Pins.Contains(key))
                {
                    item.ExtIntInput = (ExtInt2LocationVm.Option == OptionSelectByIndex[_extInt2Pins.IndexOf(key)]) ? OptionSwitch.Enable : OptionSwitch.Disable;
                }
                if (_pwm1Pins.Contains(key))
                {
                    item.PwmOutput = (Pwm1LocationVm.Option == OptionSelectByIndex[_pwm1Pins.IndexOf(key)]) ? OptionSwitch.Enable : OptionSwitch.Disable;
                }
                if (_pwm2Pins.Contains(key))
                {
                    if(item.PwmOutput == OptionSwitch.Disable)
                    item.PwmOutput = (Pwm2LocationVm.Option == OptionSelectByIndex[_pwm2Pins.IndexOf(key)]) ? OptionSwitch.Enable : OptionSwitch.Disable;
                }
                if (_pwm3Pins.Contains(key))
                {
                    item.PwmOutput = (Pwm3LocationVm.Option == OptionSelectByIndex[_pwm3Pins.IndexOf(key)]) ? OptionSwitch.Enable : OptionSwitch.Disable;
                }
                if (_pwm4Pins.Contains(key))
                {
                    // PA.4 and PB.3 are in both the PWM2 and PWM4 lists, and this guard keeps a
                    // PWM2 enable from being overwritten. Example: with PWM2 = OptionOne (PA.4)
                    // and PWM4 = OptionFour (PC.1), PA.4 is enabled by PWM2 and this step is
                    // skipped. With PWM2 = OptionTwo (PA.7), PA.4 is still Disable here, and PWM4
                    // = OptionTwo enables it.
                    if (item.PwmOutput == OptionSwitch.Disable)
                    item.PwmOutput = (Pwm4LocationVm.Option == OptionSelectByIndex[_pwm4Pins.IndexOf(key)]) ? OptionSwitch.Enable : OptionSwitch.Disable;
                }
                if (_pwm5Pins.Contains(key))
                {
                    item.PwmOutput = (Pwm5LocationVm.Option == OptionSelectByIndex[_pwm5Pins.IndexOf(key)]) ? OptionSwitch.Enable : OptionSwitch.Disable;
                }
            }
        }

        /// <summary>
        /// Shows the sink and ultra-drive controls on every pin, and the super-sink control only on
        /// pins that support UltraDriveSuperSink. The drive type is chosen by priority Super,
        /// Ultra, LargeDriveSink, then Normal, so a pin with both UltraSink and LargeSink enabled
        /// loads as Ultra; SuperSink counts only on supporting pins.
        /// </summary>
        protected override void CustomLoadIoModel(IoModel model, NY8MicronPin pin, List<MicronPinFunction> functionList)
        {
            model.SinkVisibility = Visibility.Visible;
            model.SmallSinkVisibility = Visibility.Collapsed;
            model.SinkDriveVisibility = Visibility.Visible;

            model.UltraDriveSinkVisibility = Visibility.Visible;
            model.UltraDriveSuperSinkVisibility = Visibility.Collapsed;

            if (pin.Supports(MicronPinFunction.UltraDriveSuperSink))
            {
                model.UltraDriveSuperSinkVisibility = Visibility.Visible;
            }

            if (pin.Supports(MicronPinFunction.UltraDriveSuperSink) && pin.SuperSink == OptionSwitch.Enable)
            {
                model.DriveSinkType = DriveSinkType.Super;
            }
            else if (pin.UltraSink == OptionSwitch.Enable)
            {
                model.DriveSinkType = DriveSinkType.Ultra;
            }
            else if (pin.LargeSink == OptionSwitch.Enable)
            {
                model.DriveSinkType = DriveSinkType.LargeDriveSink;
            }
            else
            {
                model.DriveSinkType = DriveSinkType.Normal;
            }
        }

        /// <summary>
        /// Reverses CustomLoadIoModel. DriveSinkType holds a single value, so at most one of the
        /// three flags is enabled, and Normal clears all three. SuperSink stays Disable on pins
        /// without UltraDriveSuperSink support, even when Super was selected.
        /// </summary>
        protected override void CustomSaveIoModel(IoModel model, NY8MicronPin pin)
        {
            pin.LargeSink = (model.DriveSinkType == DriveSinkType.LargeDriveSink) ? OptionSwitch.Enable : OptionSwitch.Disable;
            pin.UltraSink = (model.DriveSinkType == DriveSinkType.Ultra) ? OptionSwitch.Enable : OptionSwitch.Disable;
            pin.SuperSink = (pin.Supports(MicronPinFunction.UltraDriveSuperSink) && model.DriveSinkType == DriveSinkType.Super) ? OptionSwitch.Enable : OptionSwitch.Disable;
        }

        /// <summary>
        /// Recomputes the LVR enable table and the current, default and warning voltages from the
        /// high oscillator setting. SetInstClockVisibility runs before any lookup, so it still
        /// happens when the body id has no table and the method returns early, leaving LvrVm
        /// unchanged.
        /// </summary>
        protected override void ChangeLvrVoltageStatus()
        {
            IrcFreq curfreq;
            bool ishighIRC;
            // Both 32768 modes reset HighIrcFreq to the ROM default and look up a crystal
            // frequency in the external table: HighCrystal for Ext32768, Crystal for Xtl32768.
            // Every other mode looks up HighIrcFreq in the IRC table.
            switch (OscFrequencyVm.HighOsc)
            {
                case OscMode.Ext32768:
                    OscFrequencyVm.HighIrcFreq = _maskRom.GetDefaultIrcFreq();
                    curfreq = OscFrequencyVm.HighCrystal;
                    ishighIRC = false;
                    break;
                case OscMode.Xtl32768:
                    OscFrequencyVm.HighIrcFreq = _maskRom.GetDefaultIrcFreq();
                    curfreq = OscFrequencyVm.Crystal;
                    ishighIRC = false;
                    break;
                default:
                    curfreq = OscFrequencyVm.HighIrcFreq;
                    ishighIRC = true;
                    break;
            }

            SetInstClockVisibility();

            // Eleven entries, all enabled, used only when the frequency has no row in the table.
            var lvrEnableStatus = new[] { true, true, true, true, true, true, true, true, true, true, true };

            Dictionary<IrcFreq, LvrConfig[]> configMapping;

            if (ishighIRC)
            {
                if (!LvrIrcTableMapping.TryGetValue(_maskRom.Id, out configMapping))
                {
                    return;
                }
            }
            else if (!LvrHighExtTableMapping.TryGetValue(_maskRom.Id, out configMapping))
            {
                return;
            }

            // For a frequency with no row, every voltage is enabled except the first when
            // HighIrcFreq is 16 MHz with the F4_4 clock. V4_1 becomes both the current and default
            // voltage, and the warning is Disable.
            if (!configMapping.TryGetValue(curfreq, out LvrConfig[] configs))
            {
                if (OscFrequencyVm.HighIrcFreq == IrcFreq.F16MHz && OscFrequencyVm.InstructionClock == InstructionClockSelection.F4_4)
                {
                    lvrEnableStatus[0] = false;
                }

                LvrVm.SetLvrEnable(lvrEnableStatus);
                LvrVm.LvrVoltage = LvrVoltage.V4_1;
                LvrVm.DefaultVoltage = LvrVoltage.V4_1;
                LvrVm.WarningVoltage = LvrVoltage.Disable;
                return;
            }

            // F2_2 reads the row's second config; any other instruction clock reads the first.
            var config = OscFrequencyVm.InstructionClock == InstructionClockSelection.F2_2 ? configs[1] : configs[0];
            LvrVm.SetLvrEnable(config.EnableTable);
            LvrVm.LvrVoltage = config.DefaultLvr;
            LvrVm.DefaultVoltage = config.DefaultLvr;
            LvrVm.WarningVoltage = config.WarningLvr;
            // NY8BD64 and NY8BD62 bodies whose table default is V2_2 get a V2_4 warning voltage
            // instead of the table's warning value.
            if (new[] { MaskRomId.NY8BD64, MaskRomId.NY8BD62 }.Any(body => body == _maskRom.Id) &&
                LvrVm.DefaultVoltage == LvrVoltage.V2_2)
            {
                LvrVm.WarningVoltage = LvrVoltage.V2_4;
            }
        }

        /// <summary>
        /// Does the same table lookup as ChangeLvrVoltageStatus but changes nothing. Irc mode uses
        /// the IRC table and any other mode the external table; F4_4 takes the row's first config,
        /// any other clock the second. When the body id or the frequency has no entry, the method
        /// returns a config built from (LvrVoltage)(-1), null and true instead of throwing.
        /// </summary>
        protected override LvrConfig GetLvrConfig(OscMode mode, IrcFreq freq, InstructionClockSelection instructionClock)
        {
            Dictionary<IrcFreq, LvrConfig[]> configMaping;

            if (mode == OscMode.Irc)
            {
                if (!LvrIrcTableMapping.TryGetValue(_maskRom.Id, out configMaping))
                {
                    return new LvrConfig((LvrVoltage) (-1), null, true);
                }
            }
            else
            {
                if (!LvrHighExtTableMapping.TryGetValue(_maskRom.Id, out configMaping))
                {
                    return new LvrConfig((LvrVoltage)(-1), null, true);
                }
            }

            if (configMaping.TryGetValue(freq, out LvrConfig[] configs))
            {
                return instructionClock == InstructionClockSelection.F4_4 ? configs[0] : configs[1];
            }

            return new LvrConfig((LvrVoltage)(-1), null, true);

        }

        /// <summary>
        /// Moves the comparator's analog inputs between the two pad options. OptionTwo hides PA.0
        /// and PA.1 and clears their analog input, then shows PA.4 and PB.3; any other choice does
        /// the opposite. PA.2 and PA.3 belong to both options and are left alone, and the newly
        /// shown pins only regain visibility, not IsAnalogInput.
        /// </summary>
        private void Cmp0PadOptionChanged()
        {
            var pa0 = GetIoModelByPinName("PA.0");
            var pa1 = GetIoModelByPinName("PA.1");
            var pa4 = GetIoModelByPinName("PA.4");
            var pb3 = GetIoModelByPinName("PB.3");

            if (Cmp0LocationVm.Option == OptionSelect.OptionTwo)
            {
                pa0.AnalogVisibility = Visibility.Collapsed;
                pa0.IsAnalogInput = false;
                pa1.AnalogVisibility = Visibility.Collapsed;
                pa1.IsAnalogInput = false;

                pa4.AnalogVisibility = Visibility.Visible;
                pb3.AnalogVisibility = Visibility.Visible;
                return;
            }
            
            pa4.AnalogVisibility = Visibility.Collapsed;
            pa4.IsAnalogInput = false;
            pb3.AnalogVisibility = Visibility.Collapsed;
            pb3.IsAnalogInput = false;

            pa0.AnalogVisibility = Visibility.Visible;
            pa1.AnalogVisibility = Visibility.Visible;
        }

        private void PwmMappingChanged()
        {
        }

        /// <summary>
        /// Keeps INT0, PWM2 and PWM4 choices apart using _pwmInt0Mapping. The first key with any
        /// item equal to the current INT0, PWM2 or PWM4 option wins: its value options are disabled
        /// with a tooltip, and PwmMappingVm becomes OptionTwo for key 0 or OptionOne for key 1. If
        /// no key matches, the options named by both keys are re-enabled and the mapping returns to
        /// OptionOne.
        /// </summary>
        internal virtual void CheckPwmIntOptionStatus()
        {
            var curExtInt0 = ExtInt0LocationVm.Option;
            var curPwm2 = Pwm2LocationVm.Option;
            var curPwm4 = Pwm4LocationVm.Option;

            int index = 0;

            // Example: INT0 = OptionTwo (PB.0) matches key 0 on its first item. That disables INT0
            // OptionOne (PA.4), PWM2 OptionThree (PB.3) and PWM4 OptionTwo (PA.4), and sets the
            // mapping to OptionTwo. Key 0 is tested first, so it wins when both keys could match.
            foreach (var key in _pwmInt0Mapping.Keys)
            {
                if (curExtInt0 == key.Item1 || curPwm2 == key.Item2 || curPwm4 == key.Item3)
                {
                    var pair = _pwmInt0Mapping[key];

                    SetOptionEnabelStatusByOptionSelect(ExtInt0LocationVm, pair.Item1, false, index);
                    SetOptionEnabelStatusByOptionSelect(Pwm2LocationVm, pair.Item2, false, index);
                    SetOptionEnabelStatusByOptionSelect(Pwm4LocationVm, pair.Item3, false, index);

                    PwmMappingVm.Option = index == 0 ? OptionSelect.OptionTwo : OptionSelect.OptionOne;

                    return;
                }

                index++;
            }

            foreach (var key in _pwmInt0Mapping.Keys)
            {
                SetOptionEnabelStatusByOptionSelect(ExtInt0LocationVm, key.Item1, true);
                SetOptionEnabelStatusByOptionSelect(Pwm2LocationVm, key.Item2, true);
                SetOptionEnabelStatusByOptionSelect(Pwm4LocationVm, key.Item3, true);
            }

            PwmMappingVm.Option = OptionSelect.OptionOne;
        }
        #region Private Method
        /// <summary>
        /// Sets one option's enabled flag and tooltip on a three- or five-option view model; any
        /// other type, the four-option models included, is ignored. OptionFour and OptionFive only
        /// apply to five-option models. Disabling sets the tooltip to the reason text, and enabling
        /// clears it to null.
        /// </summary>
        void SetOptionEnabelStatusByOptionSelect(object item,OptionSelect select,bool isEnabled,int index = 0)
        {
            var disableItem = item as CustomThreeOptionViewModel;
            var fiveOptionItem = item as CustomFiveOptionViewModel;
            if (disableItem == null && fiveOptionItem == null)
            {
                return;
            }

            // Fills message M0008 with three pin names: PA.4, PB.3, PB.0 for index 0, and PB.3,
            // PA.4, PA.4 for any other index.
            string reason = string.Format(MessageService.GetMessageString("M0008"),
                (index == 0) ? "PA.4" : "PB.3",
                (index == 0) ? "PB.3" : "PA.4",
                (index == 0) ? "PB.0" : "PA.4");

            switch (select)
            {
                case OptionSelect.OptionOne:
                    if (disableItem != null)
                    {
                        disableItem.OptionOneEnabled = isEnabled;
                        if (!isEnabled)
                            disableItem.OptionOneTooltip = reason;
                        else
                            disableItem.OptionOneTooltip = null;
                    }

                    if (fiveOptionItem != null)
                    {
                        fiveOptionItem.OptionOneEnabled = isEnabled;
                        if (!isEnabled)
                            fiveOptionItem.OptionOneTooltip = reason;
                        else
                            fiveOptionItem.OptionOneTooltip = null;
                        
                    }

                    break;
                case OptionSelect.OptionTwo:
                    if (disableItem != null)
                    {
                        disableItem.OptionTwoEnabled = isEnabled;
                        if (!isEnabled)
                            disableItem.OptionTwoTooltip = reason;
                        else
                            disableItem.OptionTwoTooltip = null;
                    }

                    if (fiveOptionItem != null)
                    {
                        fiveOptionItem.OptionTwoEnabled = isEnabled;
                        if (!isEnabled)
                            fiveOptionItem.OptionTwoTooltip = reason;
                        else
                            fiveOptionItem.OptionTwoTooltip = null;
                    }
                    break;
                case OptionSelect.OptionThree:
                    if (disableItem != null)
                    {
                        disableItem.OptionThreeEnabled = isEnabled;
                        if (!isEnabled)
                            disableItem.OptionThreeTooltip = reason;
                        else
                            disableItem.OptionThreeTooltip = null;
                    }

                    if (fiveOptionItem != null)
                    {
                        fiveOptionItem.OptionThreeEnabled = isEnabled;
                        if (!isEnabled)
                            fiveOptionItem.OptionThreeTooltip = reason;
                        else
                            fiveOptionItem.OptionThreeTooltip = null;
                    }
                    break;
                case OptionSelect.OptionFour:
                    if (fiveOptionItem != null)
                    {
                        fiveOptionItem.OptionFourEnabled = isEnabled;
                        if (!isEnabled)
                            fiveOptionItem.OptionFourTooltip = reason;
                        else
                            fiveOptionItem.OptionFourTooltip = null;
                    }
                    break;
                case OptionSelect.OptionFive:
                    if (fiveOptionItem != null)
                    {
                        fiveOptionItem.OptionFiveEnabled = isEnabled;
                        if (!isEnabled)
                            fiveOptionItem.OptionFiveTooltip = reason;
                        else
                            fiveOptionItem.OptionFiveTooltip = null;
                    }
                    break;
            }
        }
        #endregion
    }
}
