/*
 * Drives the hardware-option window for a chip body with two pin layouts, NY8B062F and NY8B062D,
 * on top of HwOptionNy8BM72AViewModel. Load fills the oscillator, LVR and trigger-level panels
 * from the mask ROM and gives each pin location selector its labels and change handler. It then
 * assigns PinMapping, whose setter rewrites every pin's function text and the selectors' labels,
 * enables and preselected options for that layout. CreateIoModelGroup reads per-pin flags back
 * into the selectors, and SaveIoModelGroup writes the selectors out as per-pin flags. Each
 * selector's change handler moves a function token such as "PWM2" between the pin text properties,
 * so the displayed functions follow the current choices.
 */
using Quaneno.Chips.Gui.Microns;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.Model;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.View;
using Quaneno.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Quaneno.Chips.Gui.MaskOptionWindows.Common.ViewModel;
using Quaneno.Chips.Gui.MaskOptionWindows.Common;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel
{
    /// <summary>
    /// Adds the VREFH, IR and three-choice PWM4 selectors to the NY8B072A option model. PinMapping
    /// decides which of two pin tables applies when loading, saving and building the function text.
    /// </summary>
    public class HwOptionNy8BM62DViewModel : HwOptionNy8BM72AViewModel
    {
        #region Text
        /// <summary>
        /// Header and pin labels for the location selectors. The pin strings are also lookup keys.
        /// CreateIoModelGroup compares them with each pin's "port.feet" name, and the PA0Functions
        /// and PA5Functions setters pass them to SetPinFunctions. Changing a value here therefore
        /// changes which pin is matched, not only what the window shows.
        /// </summary>
        private const string ExVhrefLocationHeader = "VREFH Pin";
        private const string ExVhrefPin1 = "PA.0";
        private const string ExVhrefPin2 = "PB.1";
        
        private const string Pwm1LocationHeader = "PWM1 Output Pin";
        private const string Pwm1Pin1 = "PB.1";
        /// <summary>
        /// Used only when PinMapping is NY8B062F. The setter puts this label on PWM1's first choice
        /// for that layout and restores Pwm1Pin1 for the other layout.
        /// </summary>
        private const string Pwm1Pin1_62F = "PB.3";
        private const string Pwm1Pin2 = "PB.4";
        
        private const string Pwm2LocationHeader = "PWM2 Output Pin";
        private const string Pwm2Pin1 = "PA.4";
        private const string Pwm2Pin2 = "PB.5";
        /// <summary>
        /// NY8B062F label for PWM2's second choice. The other layout uses Pwm2Pin2 (PB.5).
        /// </summary>
        private const string Pwm2Pin2_62F = "PB.2";
        
        private const string Pwm3LocationHeader = "PWM3 Output Pin";
        private const string Pwm3Pin1 = "PA.2";
        private const string Pwm3Pin2 = "PA.7";
        
        private const string Pwm4LocationHeader = "PWM4 Output Pin";
        private const string Pwm4Pin1 = "PA.3";
        private const string Pwm4Pin1_M62D = "PB.3";
        private const string Pwm4Pin2 = "PA.7";
        /// <summary>
        /// Third PWM4 choice. On NY8B062F, selecting it makes PWM4Changed take PWM4 off both PA.3
        /// and PA.7.
        /// </summary>
        private const string Pwm4Pin3 = "Disable";

        private const string ExtInt0LocationHeader = "INT0 Input Pin";
        private const string ExtInt0Pin1 = "PB.0";
        private const string ExtInt0Pin2 = "PB.5";
        
        private const string ExtInt1LocationHeader = "INT1 Input Pin";
        private const string ExtInt1Pin1 = "PB.1";
        private const string ExtInt1Pin2 = "PA.3";

        private const string ExtInt2LocationHeader = "INT2 Input Pin";
        private const string ExtInt2Pin1 = "PA.5";
        private const string ExtInt2Pin2 = "Disable";

        /// <summary>
        /// Blank label for the third PWM4 choice when the NY8B062D layout turns that choice off, so
        /// the disabled button shows no pin name.
        /// </summary>
        private const string DisableEmtpy = "       ";
        
        private const string ExtClkLocationHeader = "EX__CKI1 Input Pin";
        private const string ExtClkPin1 = "PA.2";
        private const string ExtClkPin2 = "PA.1";

        private const string IrLocationHeader = "IR Output Pin";
        private const string IrPin1 = "PB.1";
        private const string IrPin2 = "PA.3";

        /// <summary>
        /// Blank label put on a second choice that a layout turns off, such as PWM1 and PWM3 on
        /// NY8B062F or PWM4 on NY8B062D.
        /// </summary>
        private const string EmptyPin = "    ";
        #endregion

        /// <summary>
        /// Selectors owned by this class; Load sets their labels and change handlers.
        /// Pwm4LocationVm has three choices because PWM4 on NY8B062F can be PA.3, PA.7 or Disable.
        /// </summary>
        public CustomTwoOptionViewModel ExVhrefLocationVm { get; } = new CustomTwoOptionViewModel();
        public CustomTwoOptionViewModel IrLocationVm { get; } = new CustomTwoOptionViewModel();
        public CustomThreeOptionViewModel Pwm4LocationVm { get; } = new CustomThreeOptionViewModel();

        private string _pA0Functions = string.Empty;
        /// <summary>
        /// Function text shown for PA.0. A different value raises the change notification and
        /// passes the text to SetPinFunctions under the name "PA.0". An equal value returns at
        /// once, so an add or remove call that leaves the text unchanged causes no further updates.
        /// </summary>
        public string PA0Functions
        {
            get { return _pA0Functions; }
            set
            {
                if (_pA0Functions == value)
                    return;
                _pA0Functions = value;
                RaisePropertyChanged(nameof(PA0Functions));
                SetPinFunctions(ExVhrefPin1, value);
            }
        }

        private string _pA5Functions = string.Empty;
        /// <summary>
        /// Same pattern for PA.5, keyed by ExtInt2Pin1, which is the "PA.5" label. ExtInt2Changed
        /// adds or removes "INT2" here.
        /// </summary>
        public string PA5Functions
        {
            get { return _pA5Functions; }
            set
            {
                if (_pA5Functions == value)
                    return;
                _pA5Functions = value;
                RaisePropertyChanged(nameof(PA5Functions));
                SetPinFunctions(ExtInt2Pin1, value);
            }
        }
        /// <summary>
        /// Starts at UNKNOWN. The first assignment from Load is always NY8B062F or NY8B062D, so it
        /// always runs the whole setter.
        /// </summary>
        private PinMapping _pinMapping = PinMapping.UNKNOWN;

        /// <summary>
        /// Switches the window between the two pin layouts and returns early when the value is
        /// unchanged. Otherwise it replaces each pin's base function text, relabels, enables and
        /// preselects the selectors, and sets the pins common to both layouts. Last, it runs nine
        /// change handlers (all but VHREFChanged) so that tokens such as PWM1 or INT0 end up on the
        /// pins the preselected options name. The handlers read the selector options, so the
        /// options must be set before those calls.
        /// </summary>
        public PinMapping PinMapping
        {
            get
            {
                return _pinMapping;
            }
            set
            {
                if (_pinMapping == value)
                    return;
                _pinMapping = value;
                RaisePropertyChanged(nameof(PinMapping));
                // NY8B062F layout. PWM1 is fixed on PB.3 and PWM3 on PA.2, and PWM2 defaults to
                // PB.2. PWM4 offers PA.3, PA.7 or Disable. The VREFH, INT0, INT1, INT2 and EX_CKI1
                // selectors are locked. INT2 is locked on its second choice, so ExtInt2Changed
                // keeps INT2 off PA.5's "Vpp/RSTb" text.
                if (_pinMapping == PinMapping.NY8B062F)
                {
                    PA1Functions = "AIN1/EX_CKI1";
                    PA2Functions = "AIN2/PWM3";
                    PA3Functions = "AIN3";
                    PA4Functions = "AIN4/EX_CKI0";
                    PA5Functions = "Vpp/RSTb";
                    PB1Functions = "AIN6/INT1/IR";
                    PB2Functions = "AIN7/PWM2";
                    PB3Functions = "AIN8/PWM1/BZ1/CMPO";
                    PB4Functions = "AIN9";
                    PB5Functions = "AIN10";
                    Pwm1LocationVm.OptionOneText = Pwm1Pin1_62F;
                    Pwm1LocationVm.OptionTwoText = EmptyPin;
                    // Second choice blanked and disabled so PWM1 can only be PB.3 in this layout.
                    Pwm1LocationVm.OptionTwoEnabled = false;
                    Pwm1LocationVm.Option = OptionSelect.OptionOne;

                    Pwm2LocationVm.OptionTwoText = Pwm2Pin2_62F;
                    Pwm2LocationVm.Option = OptionSelect.OptionTwo;
                    Pwm2LocationVm.DefaultOption = OptionSelect.OptionTwo;

                    Pwm3LocationVm.OptionTwoText = EmptyPin;
                    Pwm3LocationVm.OptionTwoEnabled = false;
                    Pwm3LocationVm.Option = OptionSelect.OptionOne;

                    Pwm4LocationVm.OptionOneText = "PA.3";
                    Pwm4LocationVm.OptionTwoText = "PA.7";
                    Pwm4LocationVm.OptionTwoEnabled = true;
                    Pwm4LocationVm.OptionThreeText = Pwm4Pin3;
                    Pwm4LocationVm.OptionThreeEnabled = true;
                    // Default and current option are both OptionThree. PWM4 therefore starts
                    // disabled unless CreateIoModelGroup finds PwmOutput enabled on PA.3 or PA.7.
                    Pwm4LocationVm.DefaultOption = OptionSelect.OptionThree;
                    Pwm4LocationVm.Option = OptionSelect.OptionThree;

                    IrLocationVm.Option = OptionSelect.OptionOne;

                    ExVhrefLocationVm.ControlEnabled = false;
                    ExVhrefLocationVm.Option = OptionSelect.OptionOne;

                    ExtInt0LocationVm.ControlEnabled = false;
                    ExtInt0LocationVm.Option = OptionSelect.OptionOne;

                    ExtInt1LocationVm.ControlEnabled = false;
                    ExtInt1LocationVm.Option = OptionSelect.OptionOne;

                    ExtInt2LocationVm.ControlEnabled = false;
                    ExtInt2LocationVm.Option = OptionSelect.OptionTwo;

                    ExtClkLocationVm.ControlEnabled = false;
                    // EX_CKI1 is locked on its second choice, PA.1, which matches the
                    // "AIN1/EX_CKI1" text given to PA.1 above.
                    ExtClkLocationVm.Option = OptionSelect.OptionTwo;
                }
                else
                {
                    // Every other value, including NY8B062D, gets this layout. PWM1 can be PB.1 or
                    // PB.4, PWM2 PA.4 or PB.5, PWM3 PA.2 or PA.7, and PWM4 only PB.3. The five
                    // selectors locked in the other branch are enabled again on their first
                    // choice.
                    PA1Functions = "AIN1";
                    PA2Functions = "AIN2/PWM3/EX_CKI1/P1C/SDA1";
                    PA3Functions = "AIN3/INT1";
                    PA4Functions = "AIN4/PWM2/EX_CKI0/P1D/SCL1";
                    PA5Functions = "RSTb/INT2/P1B";
                    PB1Functions = "AIN6/PWM1/IR";
                    PB2Functions = "AIN7/PWM5/P1A";
                    PB3Functions = "AIN8/PWM4/BZ1/CMPO";
                    PB4Functions = "AIN9/SDA2";
                    PB5Functions = "AIN10/INT0/SCL2";
                    Pwm1LocationVm.OptionOneText = Pwm1Pin1;
                    Pwm1LocationVm.OptionTwoText = Pwm1Pin2;
                    Pwm1LocationVm.OptionTwoEnabled = true;
                    Pwm1LocationVm.Option = OptionSelect.OptionOne;

                    Pwm2LocationVm.OptionTwoText = Pwm2Pin2;
                    Pwm2LocationVm.Option = OptionSelect.OptionOne;
                    Pwm2LocationVm.DefaultOption = OptionSelect.OptionOne;

                    Pwm3LocationVm.OptionTwoText = "PA.7";
                    Pwm3LocationVm.OptionTwoEnabled = true;
                    Pwm3LocationVm.Option = OptionSelect.OptionOne;

                    Pwm4LocationVm.OptionOneText = "PB.3";
                    Pwm4LocationVm.OptionTwoText = EmptyPin;
                    Pwm4LocationVm.OptionTwoEnabled = false;
                    Pwm4LocationVm.OptionThreeText = DisableEmtpy;
                    Pwm4LocationVm.OptionThreeEnabled = false;
                    Pwm4LocationVm.DefaultOption = OptionSelect.OptionOne;
                    Pwm4LocationVm.Option = OptionSelect.OptionOne;

                    IrLocationVm.Option = OptionSelect.OptionOne;

                    ExVhrefLocationVm.ControlEnabled = true;
                    ExVhrefLocationVm.Option = OptionSelect.OptionOne;

                    ExtInt0LocationVm.ControlEnabled = true;
                    ExtInt0LocationVm.Option = OptionSelect.OptionOne;

                    ExtInt1LocationVm.ControlEnabled = true;
                    ExtInt1LocationVm.Option = OptionSelect.OptionOne;

                    ExtInt2LocationVm.ControlEnabled = true;
                    ExtInt2LocationVm.Option = OptionSelect.OptionOne;

                    ExtClkLocationVm.ControlEnabled = true;
                    ExtClkLocationVm.Option = OptionSelect.OptionOne;
                }
                // Pins whose base text is the same in both layouts. PA.0 starts with VREFH listed,
                // matching the first VREFH choice that both branches select.
                PA0Functions = "AIN0/VREFH";
                PA6Functions = "Xin";
                PA7Functions = "Xout";
                PB0Functions = "AIN5";

                // Example for NY8B062F: Pwm2LocationVm.Option is OptionTwo, so PWM2Changed takes
                // "PWM2" off PA.4 ("AIN4/EX_CKI0") and lists it on PB.2.
                PWM1Changed();
                PWM2Changed();
                PWM3Changed();
                PWM4Changed();
                IrChanged();
                ExtInt0Changed();
                ExtInt1Changed();
                ExtInt2Changed();
                ExtClkChanged();

            }
        }

        private string _bodyName;

        /// <summary>
        /// Text form of the mask ROM id, set in Load. An equal value raises no notification.
        /// </summary>
        public string BodyName
        {
            get { return _bodyName; }
            set
            {
                if (_bodyName == value)
                    return;
                _bodyName = value;
                RaisePropertyChanged(nameof(BodyName));
            }
        }

        /// <summary>
        /// Only forwards its arguments to the base constructor. Selector setup happens in Load, not
        /// here.
        /// </summary>
        public HwOptionNy8BM62DViewModel(IMicronMaskRom maskRom, MaskOptionWindowConfig config, bool isEngineerMode = false, bool isQuanenoEngineerMode = false)
            : base(maskRom, config, isEngineerMode, isQuanenoEngineerMode)
        {
        }


        /// <summary>
        /// Builds the panel state from the mask ROM at filePath, in a fixed order. base.Load runs
        /// first, then the selectors get their labels and OptionChangedAction hooks, and then
        /// PinMapping is assigned so its setter can relabel them and run the handlers. The IO model
        /// group is rebuilt last, because CreateIoModelGroup branches on PinMapping and replaces
        /// the setter's preselected options with what the pins store.
        /// </summary>
        protected override void Load(string filePath)
        {
            // Keeps the _maskRom reference as it stands before base.Load runs. The oscillator,
            // LVR, trigger-level and mapping values below are read through this local, while
            // BodyName reads the field.
            NY8MaskRom maskRom = _maskRom;
            base.Load(filePath);
            BodyName = _maskRom.Id.ToString();
            // OSC setting change
            OscFrequencyVm.HighIrcFreqVisibility = Visibility.Visible;
            OscFrequencyVm.InstructionClock = maskRom.InstructionClock;
            OscFrequencyVm.HighOsc = maskRom.HighOsc;
            OscFrequencyVm.LowOsc = maskRom.LowOsc;
            // The low crystal frequency is set to IrcFreq.Hz_24576 here rather than read from the
            // mask ROM. ChangeLvrVoltageStatus uses it as the table key when HighOsc is
            // LowFrequencyCrystalOscillator.
            OscFrequencyVm.Crystal = IrcFreq.Hz_24576;
            OscFrequencyVm.HighCrystal = maskRom.HighXTFreq;
            OscFrequencyVm.HighIrcFreq = maskRom.IrcFreq;

            // LVR Setting change
            LvrVm.LvrColumnNum = 5;
            LvrVm.LvrRowNum = 2;
            LvrVm.AlwaysOnColumn = 0;
            LvrVm.AlwaysOnRow = 1;
            LvrVm.HaltModeOptionVisibility = Visibility.Visible;
            LvrVm.LvrVoltage = maskRom.LvrVoltage;
            // A stored Voltage80V is kept only when the mask ROM supports HardwareFunction.LVR8;
            // otherwise it falls back to Voltage100V.
            if (LvrVm.LvrVoltage == LvrVoltage.Voltage80V && !maskRom.Supports(HardwareFunction.LVR8))
            {
                LvrVm.LvrVoltage = LvrVoltage.Voltage100V;
            }

            // Trigger Level
            TriggerLevelVm.SchmitVisibility = Visibility.Visible;
            TriggerLevelVm.Schmit = maskRom.Schmit;
            TriggerLevelVm.VIH = maskRom.InputVoltageHighLevel;
            TriggerLevelVm.VIL = maskRom.InputVoltageLowLevel;
            TriggerLevelVm.PortText = string.Empty;
            TriggerLevelVm.MarginSchmit = new Thickness(5);
            TriggerLevelVm.MarginVIH = new Thickness(5);
            TriggerLevelVm.MarginVIL = new Thickness(5);

            // A VDD change reruns ChangeLvrVoltageStatus, which resets the LVR enable table,
            // default and warning voltage for the current oscillator setup.
            VddVm.VddChanged = ChangeLvrVoltageStatus;

            // Each selector gets its header, choice labels, default choice and handler before
            // PinMapping is set below. The setter then overwrites the labels and enables that
            // differ between layouts; on NY8B062F, for example, PWM1's choices become PB.3 and a
            // blank, disabled second choice.
            ExVhrefLocationVm.HeaderText = ExVhrefLocationHeader;
            ExVhrefLocationVm.OptionOneText = ExVhrefPin1;
            ExVhrefLocationVm.OptionTwoText = "PB.1";
            ExVhrefLocationVm.ControlVisibility = Visibility.Visible;
            ExVhrefLocationVm.DefaultOption = OptionSelect.OptionOne;
            ExVhrefLocationVm.ControlVisibility = Visibility.Visible;
            // Moves the VREFH token between PA.0 and PB.1. This selector is enabled only in the
            // NY8B062D layout.
            ExVhrefLocationVm.OptionChangedAction = VHREFChanged;

            Pwm1LocationVm.HeaderText = Pwm1LocationHeader;
            Pwm1LocationVm.OptionOneText = Pwm1Pin1;
            Pwm1LocationVm.OptionTwoText = Pwm1Pin2;
            Pwm1LocationVm.ControlVisibility = Visibility.Visible;
            Pwm1LocationVm.DefaultOption = OptionSelect.OptionOne;
            Pwm1LocationVm.OptionChangedAction = PWM1Changed;


            Pwm2LocationVm.HeaderText = Pwm2LocationHeader;
            Pwm2LocationVm.OptionOneText = Pwm2Pin1;
            Pwm2LocationVm.OptionTwoText = "PB.5";
            Pwm2LocationVm.ControlVisibility = Visibility.Visible;
            Pwm2LocationVm.DefaultOption = OptionSelect.OptionOne;
            Pwm2LocationVm.OptionChangedAction = PWM2Changed;


            Pwm3LocationVm.HeaderText = Pwm3LocationHeader;
            Pwm3LocationVm.OptionOneText = "PA.2";
            Pwm3LocationVm.OptionTwoText = "PA.7";
            Pwm3LocationVm.ControlVisibility = Visibility.Visible;
            Pwm3LocationVm.DefaultOption = OptionSelect.OptionOne;
            Pwm3LocationVm.OptionChangedAction = PWM3Changed;

            // PWM4 starts in the NY8B062D shape, offering only PB.3, with the other two choices
            // blank and disabled until the NY8B062F setter branch enables them.
            Pwm4LocationVm.HeaderText = Pwm4LocationHeader;
            Pwm4LocationVm.OptionOneText = "PB.3";
            Pwm4LocationVm.OptionTwoText = EmptyPin;
            Pwm4LocationVm.OptionTwoEnabled = false;
            Pwm4LocationVm.OptionThreeText = DisableEmtpy;
            Pwm4LocationVm.OptionThreeEnabled = false;
            Pwm4LocationVm.DefaultOption = OptionSelect.OptionOne;
            Pwm4LocationVm.Option = OptionSelect.OptionOne;
            Pwm4LocationVm.OptionChangedAction = PWM4Changed;

            ExtInt0LocationVm.HeaderText = ExtInt0LocationHeader;
            ExtInt0LocationVm.OptionOneText = ExtInt0Pin1;
            ExtInt0LocationVm.OptionTwoText = "PB.5";
            ExtInt0LocationVm.ControlVisibility = Visibility.Visible;
            ExtInt0LocationVm.DefaultOption = OptionSelect.OptionOne;
            ExtInt0LocationVm.OptionChangedAction = ExtInt0Changed;

            ExtInt1LocationVm.HeaderText = ExtInt1LocationHeader;
            ExtInt1LocationVm.OptionOneText = ExtInt1Pin1;
            ExtInt1LocationVm.OptionTwoText = "PA.3";
            ExtInt1LocationVm.ControlVisibility = Visibility.Visible;
            ExtInt1LocationVm.DefaultOption = OptionSelect.OptionOne;
            ExtInt1LocationVm.OptionChangedAction = ExtInt1Changed;

            ExtInt2LocationVm.HeaderText = ExtInt2LocationHeader;
            ExtInt2LocationVm.OptionOneText = ExtInt2Pin1;
            ExtInt2LocationVm.OptionTwoText = "Disable";
            ExtInt2LocationVm.ControlVisibility = Visibility.Visible;
            ExtInt2LocationVm.DefaultOption = OptionSelect.OptionOne;
            ExtInt2LocationVm.OptionChangedAction = ExtInt2Changed;

            ExtClkLocationVm.HeaderText = ExtClkLocationHeader;
            ExtClkLocationVm.OptionOneText = "PA.2";
            ExtClkLocationVm.OptionTwoText = ExtClkPin2;
            ExtClkLocationVm.ControlVisibility = Visibility.Visible;
            ExtClkLocationVm.DefaultOption = OptionSelect.OptionOne;
            ExtClkLocationVm.OptionChangedAction = ExtClkChanged;

            IrLocationVm.HeaderText = IrLocationHeader;
            IrLocationVm.OptionOneText = "PB.1";
            IrLocationVm.OptionTwoText = "PA.3";
            IrLocationVm.ControlVisibility = Visibility.Visible;
            IrLocationVm.DefaultOption = OptionSelect.OptionOne;
            IrLocationVm.OptionChangedAction = IrChanged;


            // Any PwmMappingBody other than NY8B062F selects the NY8B062D layout. The assignment
            // runs the PinMapping setter, which relabels the selectors and runs the function
            // handlers.
            PinMapping = (maskRom.PwmMappingBody == MaskRomId.NY8B062F) ? PinMapping.NY8B062F : PinMapping.NY8B062D;

            // Cleared and rebuilt only after PinMapping is known, since CreateIoModelGroup reads
            // pin flags into the selectors differently for each layout.
            IoModelGroup.Clear();
            CreateIoModelGroup(maskRom);

        }

        /// <summary>
        /// With a built-in capacitor selected, an LVR voltage at Warning is turned to Disable and
        /// Lvr16Enable is cleared. With None, the LVR table is recomputed for the current
        /// oscillator while the selected voltage is kept, through RestoreLvrVoltageStatus.
        /// </summary>
        private void OnBuildInCapChanged()
        {
            if (BuildInCapVm.BuildInCap != ELxtBuildInCap.None)
            {
                if (LvrVm.LvrVoltage == LvrVoltage.Warning)
                {
                    LvrVm.LvrVoltage = LvrVoltage.Disable;
                }
                LvrVm.Lvr16Enable = false;
            }
            else
            {
                RestoreLvrVoltageStatus(LvrVm.LvrVoltage);
            }
        }

        /// <summary>
        /// ChangeLvrVoltageStatus overwrites LvrVm.LvrVoltage with the table default, so the
        /// caller's value is passed in first and written back afterwards while the enable table and
        /// warning level stay refreshed. Example: the user picked Voltage100V and the table default
        /// differs; the recompute sets the default, then this method puts Voltage100V back. The
        /// write-back also happens when ChangeLvrVoltageStatus returned early without a table.
        /// </summary>
        private void RestoreLvrVoltageStatus(LvrVoltage currentVoltage)
        {
            ChangeLvrVoltageStatus();

            LvrVm.LvrVoltage = currentVoltage;
        }

        /// <summary>
        /// After the base builds the timer-source text, a NormalIrc low oscillator triggers an LVR
        /// recompute that keeps the current voltage choice.
        /// </summary>
        protected override void GetInternalTimerSourceText()
        {
            base.GetInternalTimerSourceText();
            if (OscFrequencyVm.LowOsc == OscMode.NormalIrc)
            {
                RestoreLvrVoltageStatus(LvrVm.LvrVoltage);
            }
        }

        /// <summary>
        /// Turns on the controls this body shows beyond the base layout. IR current and noise
        /// filter are enabled, and the startup-time low option is shown with its lowest entry
        /// titled "300 us". The ExCkiSync, power-on clock, read-IO-source, Xtl32SpeedUp, Timer0
        /// border and trigger-level controls are made visible.
        /// </summary>
        protected override void LayoutChange()
        {
            IrCurrentVm.IsEnable = true;
            NoiseFilterVm.IsEnable = true;
            StartupTimeVm.LowestTimeTitle = "300 us";
            StartupTimeVm.LowTimeVisibility = Visibility.Visible;
            ExCkiSyncModeVm.ControlVisibility = Visibility.Visible;
            PowerOnClockVm.ControlVisibility = Visibility.Visible;
            ReadIoSourceVm.ControlVisibility = Visibility.Visible;
            Xtl32SpeedUpVm.ControlVisibility = Visibility.Visible;
            Timer0BorderVisibility = Visibility.Visible;
            TriggerLevelVm.ControlVisibility = Visibility.Visible;
        }

        /// <summary>
        /// Trigger-level values are copied into the mask ROM before base.Save runs, so they are on
        /// the object while the base saves. IrcFreq and PwmMappingBody are assigned after base.Save
        /// returns. The mapping is the reverse of the one in Load, so any PinMapping other than
        /// NY8B062F is stored as NY8B062D.
        /// </summary>
        protected override void Save(string filePath)
        {
            _maskRom.InputVoltageHighLevel = TriggerLevelVm.VIH;
            _maskRom.InputVoltageLowLevel = TriggerLevelVm.VIL;
            _maskRom.Schmit = TriggerLevelVm.Schmit;

            base.Save(filePath);
            _maskRom.IrcFreq = OscFrequencyVm.HighIrcFreq;
            _maskRom.PwmMappingBody = (PinMapping == PinMapping.NY8B062F) ? MaskRomId.NY8B062F : MaskRomId.NY8B062D;

        }



        /// <summary>
        /// Runs the base build, then sets the location selectors from the flags stored on each NY8
        /// pin. On NY8B062D, INT0, INT1 and INT2 are read from their first-choice pin and the other
        /// selectors from their second-choice pin, so a Disable flag selects the other choice. On
        /// NY8B062F only PWM2, PWM4 and IR are read. PinMapping must be set before this runs.
        /// </summary>
        protected override void CreateIoModelGroup(NY8MaskRom maskRom)
        {

            base.CreateIoModelGroup(maskRom);
            foreach (NY8MicronPin pin in maskRom.Pins.OfType<NY8MicronPin>())
            {
                // Builds the pin name as the port string, ".", then Feet, so it can be compared
                // with constants such as "PB.1".
                string pinName = $"{(pin.Port.GetPortString())}.{pin.Feet}";
                if (PinMapping == PinMapping.NY8B062D)
                {
                    if (pinName == ExVhrefPin2)
                    {
                        // PB.1 drives two selectors. ExVHRef Enable puts VREFH on PB.1 (second
                        // choice). ExtIntInput Enable puts INT1 on PB.1 (first choice); otherwise
                        // INT1 goes to PA.3.
                        ExVhrefLocationVm.Option = (pin.ExVHRef == OptionSwitch.Enable) ? OptionSelect.OptionTwo : OptionSelect.OptionOne;
                        ExtInt1LocationVm.Option = (pin.ExtIntInput == OptionSwitch.Enable) ? OptionSelect.OptionOne : OptionSelect.OptionTwo;
                    }
                    if (pinName == Pwm1Pin2)
                    {
                        Pwm1LocationVm.Option = (pin.PwmOutput == OptionSwitch.Enable) ? OptionSelect.OptionTwo : OptionSelect.OptionOne;
                    }
                    if (pinName == Pwm2Pin2)
                    {
                        Pwm2LocationVm.Option = (pin.PwmOutput == OptionSwitch.Enable) ? OptionSelect.OptionTwo : OptionSelect.OptionOne;
                    }
                    if (pinName == Pwm3Pin2)
                    {
                        Pwm3LocationVm.Option = (pin.PwmOutput == OptionSwitch.Enable) ? OptionSelect.OptionTwo : OptionSelect.OptionOne;
                    }

                    if (pinName == ExtInt0Pin1)
                    {
                        ExtInt0LocationVm.Option = (pin.ExtIntInput == OptionSwitch.Enable) ? OptionSelect.OptionOne : OptionSelect.OptionTwo;
                    }
                    if (pinName == ExtClkPin2)
                    {
                        ExtClkLocationVm.Option = (pin.ExtClkInput == OptionSwitch.Enable) ? OptionSelect.OptionTwo : OptionSelect.OptionOne;
                    }
                    if (pinName == IrPin2)
                    {
                        IrLocationVm.Option = (pin.IrTx == OptionSwitch.Enable) ? OptionSelect.OptionTwo : OptionSelect.OptionOne;
                    }
                    if (pinName == ExtInt2Pin1)
                    {
                        ExtInt2LocationVm.Option = (pin.ExtIntInput == OptionSwitch.Enable) ? OptionSelect.OptionOne : OptionSelect.OptionTwo;
                    }
                }
                else
                {
                    // On NY8B062F, PWM2 is read from PA.4, its first-choice pin: Enable gives
                    // OptionOne, and Disable gives OptionTwo (PB.2).
                    if (pinName == Pwm2Pin1)
                    {
                        Pwm2LocationVm.Option = (pin.PwmOutput == OptionSwitch.Enable) ? OptionSelect.OptionOne : OptionSelect.OptionTwo;
                    }
                    // PWM4 has three choices, so its option is set only when PA.3 or PA.7 has
                    // PwmOutput enabled. If both are enabled, the pin visited later wins. If
                    // neither is, the OptionThree set by the PinMapping setter stays. PA.3 is also
                    // IR's second-choice pin, so one pin can drive both selectors.
                    if (pinName == Pwm4Pin1 && pin.PwmOutput == OptionSwitch.Enable)
                    {
                        Pwm4LocationVm.Option = OptionSelect.OptionOne;
                    }
                    if (pinName == IrPin2)
                    {
                        IrLocationVm.Option = (pin.IrTx == OptionSwitch.Enable) ? OptionSelect.OptionTwo : OptionSelect.OptionOne;
                    }
                    if (pinName == Pwm4Pin2 && pin.PwmOutput == OptionSwitch.Enable)
                    {
                        Pwm4LocationVm.Option = OptionSelect.OptionTwo;
                    }
                }
            }

            // These selectors are locked on NY8B062F, so their options are forced back to the
            // setter's values regardless of what was set before.
            if (PinMapping == PinMapping.NY8B062F)
            {
                Pwm1LocationVm.Option = OptionSelect.OptionOne;
                Pwm3LocationVm.Option = OptionSelect.OptionOne;
                ExtInt2LocationVm.Option = OptionSelect.OptionTwo;
            }

        }

        /// <summary>
        /// Writes the selectors back as per-pin flags after the base save. For each two-pin
        /// selector written here, the chosen pin gets Enable and the other pin gets Disable. For
        /// example, PWM1 OptionTwo on NY8B062D gives PB.4 PwmOutput Enable and PB.1 PwmOutput
        /// Disable, which CreateIoModelGroup reads back as OptionTwo. Flags not written here keep
        /// what the base save or the loaded data left.
        /// </summary>
        protected override void SaveIoModelGroup()
        {
            base.SaveIoModelGroup();
            foreach (NY8MicronPin pin in _maskRom.Pins.OfType<NY8MicronPin>())
            {
                // b062d
                if (PinMapping == PinMapping.NY8B062D)
                {
                    // PA.0 is VREFH's first choice.
                    if (pin.Port == MicronPort.PortA && pin.Feet == 0)
                    {
                        pin.ExVHRef = (ExVhrefLocationVm.Option == OptionSelect.OptionOne) ? OptionSwitch.Enable : OptionSwitch.Disable;
                    }
                    // PB.1 carries four functions on 062D, so VREFH, PWM1, INT1 and IR are all
                    // written on this pin.
                    if (pin.Port == MicronPort.PortB && pin.Feet == 1)
                    {
                        pin.ExVHRef = (ExVhrefLocationVm.Option == OptionSelect.OptionTwo) ? OptionSwitch.Enable : OptionSwitch.Disable;
                        pin.PwmOutput = (Pwm1LocationVm.Option == OptionSelect.OptionOne) ? OptionSwitch.Enable : OptionSwitch.Disable;
                        pin.ExtIntInput = (ExtInt1LocationVm.Option == OptionSelect.OptionOne) ? OptionSwitch.Enable : OptionSwitch.Disable;
                        pin.IrTx = (IrLocationVm.Option == OptionSelect.OptionOne) ? OptionSwitch.Enable : OptionSwitch.Disable;
                    }
                    // PB.4 is PWM1's second choice.
                    if (pin.Port == MicronPort.PortB && pin.Feet == 4)
                    {
                        pin.PwmOutput = (Pwm1LocationVm.Option == OptionSelect.OptionTwo) ? OptionSwitch.Enable : OptionSwitch.Disable;
                    }
                    if (pin.Port == MicronPort.PortA && pin.Feet == 4)
                    {
                        pin.PwmOutput = (Pwm2LocationVm.Option == OptionSelect.OptionOne) ? OptionSwitch.Enable : OptionSwitch.Disable;
                    }
                    // PB.5 is the second choice of both PWM2 and INT0, so both flags are written
                    // on this pin.
                    if (pin.Port == MicronPort.PortB && pin.Feet == 5)
                    {
                        pin.PwmOutput = (Pwm2LocationVm.Option == OptionSelect.OptionTwo) ? OptionSwitch.Enable : OptionSwitch.Disable;
                        pin.ExtIntInput = (ExtInt0LocationVm.Option == OptionSelect.OptionTwo) ? OptionSwitch.Enable : OptionSwitch.Disable;
                    }
                    // PA.2 is the first choice of both PWM3 and EX_CKI1.
                    if (pin.Port == MicronPort.PortA && pin.Feet == 2)
                    {
                        pin.PwmOutput = (Pwm3LocationVm.Option == OptionSelect.OptionOne) ? OptionSwitch.Enable : OptionSwitch.Disable;
                        pin.ExtClkInput = (ExtClkLocationVm.Option == OptionSelect.OptionOne) ? OptionSwitch.Enable : OptionSwitch.Disable;
                    }
                    if (pin.Port == MicronPort.PortA && pin.Feet == 7)
                    {
                        pin.PwmOutput = (Pwm3LocationVm.Option == OptionSelect.OptionTwo) ? OptionSwitch.Enable : OptionSwitch.Disable;
                    }
                    if (pin.Port == MicronPort.PortB && pin.Feet == 0)
                    {
                        pin.ExtIntInput = (ExtInt0LocationVm.Option == OptionSelect.OptionOne) ? OptionSwitch.Enable : OptionSwitch.Disable;
                    }
                    // PA.3 is the second choice of both INT1 and IR.
                    if (pin.Port == MicronPort.PortA && pin.Feet == 3)
                    {
                        pin.ExtIntInput = (ExtInt1LocationVm.Option == OptionSelect.OptionTwo) ? OptionSwitch.Enable : OptionSwitch.Disable;
                        pin.IrTx = (IrLocationVm.Option == OptionSelect.OptionTwo) ? OptionSwitch.Enable : OptionSwitch.Disable;
                    }
                    // INT2 has only PA.5; its second choice is Disable, which clears the flag
                    // here.
                    if (pin.Port == MicronPort.PortA && pin.Feet == 5)
                    {
                        pin.ExtIntInput = (ExtInt2LocationVm.Option == OptionSelect.OptionOne) ? OptionSwitch.Enable : OptionSwitch.Disable;
                    }
                    if (pin.Port == MicronPort.PortA && pin.Feet == 1)
                    {
                        pin.ExtClkInput = (ExtClkLocationVm.Option == OptionSelect.OptionTwo) ? OptionSwitch.Enable : OptionSwitch.Disable;
                    }

                }
                else
                {
                    // NY8B062F writes only the IR, PWM2 and PWM4 flags. PWM4 OptionThree leaves
                    // both PA.3 and PA.7 with PwmOutput Disable.
                    if (pin.Port == MicronPort.PortB && pin.Feet == 1)
                    {
                        pin.IrTx = (IrLocationVm.Option == OptionSelect.OptionOne) ? OptionSwitch.Enable : OptionSwitch.Disable;
                    }
                    if (pin.Port == MicronPort.PortA && pin.Feet == 3)
                    {
                        pin.PwmOutput = (Pwm4LocationVm.Option == OptionSelect.OptionOne) ? OptionSwitch.Enable : OptionSwitch.Disable;
                        pin.IrTx = (IrLocationVm.Option == OptionSelect.OptionTwo) ? OptionSwitch.Enable : OptionSwitch.Disable;
                    }
                    if (pin.Port == MicronPort.PortA && pin.Feet == 4)
                    {
                        pin.PwmOutput = (Pwm2LocationVm.Option == OptionSelect.OptionOne) ? OptionSwitch.Enable : OptionSwitch.Disable;
                    }
                    if (pin.Port == MicronPort.PortA && pin.Feet == 7)
                    {
                        pin.PwmOutput = (Pwm4LocationVm.Option == OptionSelect.OptionTwo) ? OptionSwitch.Enable : OptionSwitch.Disable;
                    }
                    if (pin.Port == MicronPort.PortB && pin.Feet == 2)
                    {
                        pin.PwmOutput = (Pwm2LocationVm.Option == OptionSelect.OptionTwo) ? OptionSwitch.Enable : OptionSwitch.Disable;
                    }
                }



            }
        }

        /// <summary>
        /// Sets up the sink cells for each pin as it loads: sink and sink drive shown, small sink
        /// hidden. A pin that supports ExtensionSink also hides sink drive, is fixed to
        /// SinkType.Large and has its sink cell disabled.
        /// </summary>
        protected override void CustomLoadIoModel(IoModel model, NY8MicronPin pin, List<MicronPinFunction> functionList)
        {
            model.SinkVisibility = Visibility.Visible;
            model.SmallSinkVisibility = Visibility.Collapsed;
            model.SinkDriveVisibility = Visibility.Visible;
            if (pin.Supports(MicronPinFunction.ExtensionSink))
            {
                model.SmallSinkVisibility = Visibility.Collapsed;
                model.SinkDriveVisibility = Visibility.Collapsed;
                model.SinkType = SinkType.Large;
                model.IsSinkEnable = false;
            }
        }

        /// <summary>
        /// Writes nothing extra for a pin.
        /// </summary>
        protected override void CustomSaveIoModel(IoModel model, NY8MicronPin pin)
        {
        }

        /// <summary>
        /// A click in a column whose header text starts with "Small" toggles the row's sink type,
        /// but only if that row shows a small-sink or sink-drive cell and the sink column is
        /// visible. Small becomes Half, and any other type becomes Small. Rows set to Large in
        /// CustomLoadIoModel hide both cells, so they are never toggled. header must not be null,
        /// since ToString is called on it.
        /// </summary>
        protected override void CustomCellChanged(IoModel item, object header)
        {
            if (header.ToString().StartsWith("Small"))
            {
                if ((item.SmallSinkVisibility == Visibility.Visible || item.SinkDriveVisibility == Visibility.Visible) && (SinkColumnVisibility == Visibility.Visible))
                {
                    item.SinkType = item.SinkType == SinkType.Small ? SinkType.Half : SinkType.Small;
                }
            }
        }

        /// <summary>
        /// Recomputes the LVR enable table, default and warning voltage for the current high
        /// oscillator. Crystal modes reset HighIrcFreq to the mask ROM default and use the crystal
        /// frequency as the key into the external table: HighCrystal, or the Crystal value set in
        /// Load. Any other mode uses the IRC table keyed by HighIrcFreq. The table set is chosen by
        /// mask ROM id; with no table for the id, the method returns and leaves LVR untouched.
        /// </summary>
        protected override void ChangeLvrVoltageStatus()
        {
            IrcFreq freq;
            bool isIrc;
            switch (OscFrequencyVm.HighOsc)
            {
                case OscMode.HighFrequencyCrystalOscillator:
                    OscFrequencyVm.HighIrcFreq = _maskRom.GetDefaultIrcFreq();
                    freq = OscFrequencyVm.HighCrystal;
                    isIrc = false;
                    break;
                case OscMode.LowFrequencyCrystalOscillator:
                    OscFrequencyVm.HighIrcFreq = _maskRom.GetDefaultIrcFreq();
                    freq = OscFrequencyVm.Crystal;
                    isIrc = false;
                    break;
                default:
                    freq = OscFrequencyVm.HighIrcFreq;
                    isIrc = true;
                    break;
            }

            // Runs before the table lookup, so the instruction-clock visibility is updated even
            // when the method returns early.
            SetInstClockVisibility();

            // Fallback list of eleven entries, all true, used when the table has no row for the
            // frequency.
            var defaultEnable = new[]
            {
                true,
                true, true, true, true, true,
                true, true, true, true, true
            };

            Dictionary<IrcFreq, LvrConfig[]> lvrTable;
            if (!isIrc)
            {
                if (!LvrHighExtTableMapping.TryGetValue(_maskRom.Id, out lvrTable))
                {
                    return;
                }
            }
            else
            {
                if (!LvrIrcTableMapping.TryGetValue(_maskRom.Id, out lvrTable))
                {
                    return;
                }
            }

            if (!lvrTable.TryGetValue(freq, out LvrConfig[] newStatus))
            {
                // No row for this frequency: every LVR entry is enabled, except the first when
                // HighIrcFreq is Hz_16384 with the Sys_32768 instruction clock. The selected and
                // default voltages are set to Disable and the warning voltage to Warning.
                if (OscFrequencyVm.HighIrcFreq == IrcFreq.Hz_16384 && OscFrequencyVm.InstructionClock == InstructionClockSelection.Sys_32768)
                {
                    defaultEnable[0] = false;
                }
                LvrVm.SetLvrEnable(defaultEnable);
                LvrVm.LvrVoltage = LvrVoltage.Disable;
                LvrVm.DefaultVoltage = LvrVoltage.Disable;
                LvrVm.WarningVoltage = LvrVoltage.Warning;
                return;
            }

            // Each row holds two configs: index 1 is used for the Sys_8192 instruction clock and
            // index 0 for any other clock. The row's DefaultLvr becomes both the selected and
            // default voltage, replacing any earlier choice; RestoreLvrVoltageStatus puts that
            // choice back where it is called.
            var newConfig = (OscFrequencyVm.InstructionClock == InstructionClockSelection.Sys_8192) ? newStatus[1] : newStatus[0];
            LvrVm.SetLvrEnable(newConfig.EnableTable);
            LvrVm.LvrVoltage = newConfig.DefaultLvr;
            LvrVm.DefaultVoltage = newConfig.DefaultLvr;
            LvrVm.WarningVoltage = newConfig.WarningLvr;

            // Only for the NY8B072B and NY8B062B ids, a Voltage39V default lowers the warning
            // voltage to Voltage31V.
            if (new[] { MaskRomId.NY8B072B, MaskRomId.NY8B062B }.Any(body => body == _maskRom.Id))
            {
                if (LvrVm.DefaultVoltage == LvrVoltage.Voltage39V)
                {
                    LvrVm.WarningVoltage = LvrVoltage.Voltage31V;
                }
            }
        }

        /// <summary>
        /// Returns the LVR config for a given mode, frequency and instruction clock without
        /// changing the panel. NormalIrc uses the IRC table and every other mode the external
        /// table. A missing id or frequency returns LvrConfig(LvrVoltage.Unknown, null, true). In a
        /// found row, index 0 is used only for Sys_32768; every other clock takes index 1.
        /// </summary>
        protected override LvrConfig GetLvrConfig(OscMode mode, IrcFreq freq, InstructionClockSelection instructionClock)
        {
            Dictionary<IrcFreq, LvrConfig[]> lvrTable;
            if (mode == OscMode.NormalIrc)
            {
                if (!LvrIrcTableMapping.TryGetValue(_maskRom.Id, out lvrTable))
                {
                    return new LvrConfig(LvrVoltage.Unknown, null, true);
                }
            }
            else
            {
                if (!LvrHighExtTableMapping.TryGetValue(_maskRom.Id, out lvrTable))
                {
                    return new LvrConfig(LvrVoltage.Unknown, null, true);
                }
            }

            if (lvrTable.TryGetValue(freq, out LvrConfig[] newStatus))
            {
                if (instructionClock != InstructionClockSelection.Sys_32768)
                {
                    return newStatus[1];
                }
                return newStatus[0];
            }
            return new LvrConfig(LvrVoltage.Unknown, null, true);
        }

        /// <summary>
        /// OptionOne lists VREFH on PA.0 and removes it from PB.1; OptionTwo does the reverse, so
        /// the token follows the selected pin.
        /// </summary>
        private void VHREFChanged()
        {
            if (ExVhrefLocationVm.Option == OptionSelect.OptionOne)
            {
                PA0Functions = AddFunction(PA0Functions, "VREFH");
                PB1Functions = RemoveFunction(PB1Functions, "VREFH");
            }
            else
            {
                PB1Functions = AddFunction(PB1Functions, "VREFH");
                PA0Functions = RemoveFunction(PA0Functions, "VREFH");
            }
        }

        /// <summary>
        /// On NY8B062F PWM1 can only be PB.3, so the option is ignored: the token is put on PB.3
        /// and removed from PB.1 and PB.4. On NY8B062D, PWM1 never stays on PB.3; it goes to PB.1
        /// for OptionOne and to PB.4 otherwise.
        /// </summary>
        private void PWM1Changed()
        {
            if (PinMapping == PinMapping.NY8B062F)
            {
                PB1Functions = RemoveFunction(PB1Functions, "PWM1");
                PB3Functions = AddFunction(PB3Functions, "PWM1");
                PB4Functions = RemoveFunction(PB4Functions, "PWM1");
            }
            else
            {
                if (Pwm1LocationVm.Option == OptionSelect.OptionOne)
                {
                    PB1Functions = AddFunction(PB1Functions, "PWM1");
                    PB3Functions = RemoveFunction(PB3Functions, "PWM1");
                    PB4Functions = RemoveFunction(PB4Functions, "PWM1");
                }
                else
                {
                    PB1Functions = RemoveFunction(PB1Functions, "PWM1");
                    PB3Functions = RemoveFunction(PB3Functions, "PWM1");
                    PB4Functions = AddFunction(PB4Functions, "PWM1");
                }
            }
        }

        /// <summary>
        /// PA.4 is PWM2's first choice in both layouts. The second choice depends on the layout:
        /// PB.2 on NY8B062F and PB.5 on NY8B062D, matching the label the setter puts on the
        /// selector.
        /// </summary>
        private void PWM2Changed()
        {
            if (PinMapping == PinMapping.NY8B062F)
            {
                if (Pwm2LocationVm.Option == OptionSelect.OptionOne)
                {
                    PA4Functions = AddFunction(PA4Functions, "PWM2");
                    PB2Functions = RemoveFunction(PB2Functions, "PWM2");
                }
                else
                {
                    PA4Functions = RemoveFunction(PA4Functions, "PWM2");
                    PB2Functions = AddFunction(PB2Functions, "PWM2");
                }
            }
            else
            {
                if (Pwm2LocationVm.Option == OptionSelect.OptionOne)
                {
                    PA4Functions = AddFunction(PA4Functions, "PWM2");
                    PB5Functions = RemoveFunction(PB5Functions, "PWM2");
                }
                else
                {
                    PA4Functions = RemoveFunction(PA4Functions, "PWM2");
                    PB5Functions = AddFunction(PB5Functions, "PWM2");
                }
            }
        }

        /// <summary>
        /// Same pins in both layouts: PA.2 for OptionOne, PA.7 otherwise. On NY8B062F the second
        /// choice is disabled, so PWM3 stays on PA.2.
        /// </summary>
        private void PWM3Changed()
        {
            if (Pwm3LocationVm.Option == OptionSelect.OptionOne)
            {
                PA2Functions = AddFunction(PA2Functions, "PWM3");
                PA7Functions = RemoveFunction(PA7Functions, "PWM3");
            }
            else
            {
                PA2Functions = RemoveFunction(PA2Functions, "PWM3");
                PA7Functions = AddFunction(PA7Functions, "PWM3");
            }
        }

        /// <summary>
        /// On NY8B062F, OptionOne puts PWM4 on PA.3, OptionTwo on PA.7, and OptionThree (Disable)
        /// removes it from both. On NY8B062D only PB.3 is offered: OptionOne lists PWM4 there, and
        /// any other option clears it from PB.3 and PA.7. PA.7 can also list PWM3, and each handler
        /// touches only its own token.
        /// </summary>
        private void PWM4Changed()
        {
            if (PinMapping == PinMapping.NY8B062F)
            {
                if (Pwm4LocationVm.Option == OptionSelect.OptionOne)
                {
                    PA3Functions = AddFunction(PA3Functions, "PWM4");
                    PA7Functions = RemoveFunction(PA7Functions, "PWM4");
                }
                else if (Pwm4LocationVm.Option == OptionSelect.OptionTwo)
                {
                    PA3Functions = RemoveFunction(PA3Functions, "PWM4");
                    PA7Functions = AddFunction(PA7Functions, "PWM4");
                }
                else
                {
                    PA3Functions = RemoveFunction(PA3Functions, "PWM4");
                    PA7Functions = RemoveFunction(PA7Functions, "PWM4");
                }
            }
            else
            {
                if (Pwm4LocationVm.Option == OptionSelect.OptionOne)
                {
                    PB3Functions = AddFunction(PB3Functions, "PWM4");
                    PA7Functions = RemoveFunction(PA7Functions, "PWM4");
                }
                else
                {
                    PB3Functions = RemoveFunction(PB3Functions, "PWM4");
                    PA7Functions = RemoveFunction(PA7Functions, "PWM4");
                }
            }
        }

        /// <summary>
        /// INT0 is on PB.0 for OptionOne and PB.5 otherwise. The selector is locked to OptionOne on
        /// NY8B062F.
        /// </summary>
        private void ExtInt0Changed()
        {
            if (ExtInt0LocationVm.Option == OptionSelect.OptionOne)
            {
                PB5Functions = RemoveFunction(PB5Functions, "INT0");
                PB0Functions = AddFunction(PB0Functions, "INT0");
            }
            else
            {
                PB5Functions = AddFunction(PB5Functions, "INT0");
                PB0Functions = RemoveFunction(PB0Functions, "INT0");
            }
        }

        /// <summary>
        /// INT1 is on PB.1 for OptionOne and PA.3 otherwise. IrChanged and PWM4Changed also edit
        /// PA.3's text, each with its own token.
        /// </summary>
        private void ExtInt1Changed()
        {
            if (ExtInt1LocationVm.Option == OptionSelect.OptionOne)
            {
                PA3Functions = RemoveFunction(PA3Functions, "INT1");
                PB1Functions = AddFunction(PB1Functions, "INT1");
            }
            else
            {
                PA3Functions = AddFunction(PA3Functions, "INT1");
                PB1Functions = RemoveFunction(PB1Functions, "INT1");
            }
        }

        /// <summary>
        /// The second choice is Disable, so there is no other pin: INT2 is either listed on PA.5 or
        /// removed from it.
        /// </summary>
        private void ExtInt2Changed()
        {
            if (ExtInt2LocationVm.Option == OptionSelect.OptionOne)
            {
                PA5Functions = AddFunction(PA5Functions, "INT2");
            }
            else
            {
                PA5Functions = RemoveFunction(PA5Functions, "INT2");
            }
        }

        /// <summary>
        /// EX_CKI1 is on PA.2 for OptionOne and PA.1 otherwise. On NY8B062F the selector is locked
        /// to OptionTwo, so the token stays on PA.1.
        /// </summary>
        private void ExtClkChanged()
        {
            if (ExtClkLocationVm.Option == OptionSelect.OptionOne)
            {
                PA2Functions = AddFunction(PA2Functions, "EX_CKI1");
                PA1Functions = RemoveFunction(PA1Functions, "EX_CKI1");
            }
            else
            {
                PA2Functions = RemoveFunction(PA2Functions, "EX_CKI1");
                PA1Functions = AddFunction(PA1Functions, "EX_CKI1");
            }
        }

        /// <summary>
        /// IR is on PB.1 for OptionOne and PA.3 otherwise, and uses the same two pins in both
        /// layouts.
        /// </summary>
        private void IrChanged()
        {
            if (IrLocationVm.Option == OptionSelect.OptionOne)
            {
                PB1Functions = AddFunction(PB1Functions, "IR");
                PA3Functions = RemoveFunction(PA3Functions, "IR");
            }
            else
            {
                PB1Functions = RemoveFunction(PB1Functions, "IR");
                PA3Functions = AddFunction(PA3Functions, "IR");
            }
        }
    }
}
