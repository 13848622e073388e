/*
 * Drives the hardware mask option window for one chip family. Load copies an NY8MaskRom's settings
 * into a set of option sub view models and per-pin IO models, and Save writes the edited values
 * back before handing off to the base class. Port B pins 0 to 5 are handled by CustomLoadIoModel
 * and CustomSaveIoModel, where each PWM location option maps onto a pair of pins. Oscillator
 * changes flow through GetInternalTimerSourceText and ChangeLvrVoltageStatus, which refresh the
 * crystal-related controls and then re-apply the LVR limits. When TMx HRC is on, CheckLvrRange
 * picks a minimum LVR voltage from the clock settings and restricts the selectable voltages with
 * the static enable tables.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Quaneno.Chips.Gui.MaskOptionWindows.Common.ViewModel;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.Model;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel.UserControls;
using Quaneno.Chips.Gui.Microns;
using Quaneno.Core;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel
{
    public class HwOptionNy8A051JViewModel : HwOptionNy8ViewModelBase
    {
        /// <summary>
        /// Enable tables for the LVR voltage choices, one flag per choice, passed to
        /// LvrVm.SetLvrEnable. Each table turns on the entries from its minimum's index up to the
        /// second-to-last and keeps the last entry off; the MinLvr3_3 table enables only entries 8
        /// and 9.
        /// </summary>
        private static bool[] _minLvr33Table = {false, false, false, false, false, false, false, false, true, true, false};
        private static bool[] _minLvr27Table = {false, false, false, false, false, false, true, true, true, true, false};
        private static bool[] _minLvr24Table = {false, false, false, false, false, true, true, true, true, true, false};

        /// <summary>
        /// Position of each minimum voltage within the enable tables above; each equals the first
        /// true entry of its table, and CheckLvrRange reads the current enable flag at this
        /// position.
        /// </summary>
        private static int _lvr33Index = 8;
        private static int _lvr27Index = 6;
        private static int _lvr24Index = 5;

        /// <summary>
        /// Minimum LVR voltage for each pair of clock frequency and instruction clock when TMx HRC
        /// is on; any pair not listed falls back to MinLvr2_4 in CheckLvrRange. For example,
        /// IrcFreq128K with Fsys gives MinLvr2_7.
        /// </summary>
        private static Dictionary<Tuple<IrcFreq, InstructionClockSelection>, LvrVoltage> TMxHRC_FreqMinLvrVoltageMapping =
    new Dictionary<Tuple<IrcFreq, InstructionClockSelection>, LvrVoltage>()
    {
        {Tuple.Create(IrcFreq.IrcFreq128K, InstructionClockSelection.Fosc16), LvrVoltage.MinLvr3_3},
        {Tuple.Create(IrcFreq.IrcFreq128K, InstructionClockSelection.Fsys), LvrVoltage.MinLvr2_7},
        {Tuple.Create(IrcFreq.IrcFreq90K, InstructionClockSelection.Fosc16), LvrVoltage.MinLvr2_7},
    };

        /// <summary>
        /// Keyed by the minimum voltage found above; the three values that lookup can produce all
        /// have entries here and in the index mapping, so the early returns in CheckLvrRange are
        /// not reached for them.
        /// </summary>
        private static Dictionary<LvrVoltage, bool[]> _lvrVoltageTableMapping = new Dictionary<LvrVoltage, bool[]>()
        {
            {LvrVoltage.MinLvr3_3, _minLvr33Table },
            {LvrVoltage.MinLvr2_7, _minLvr27Table },
            {LvrVoltage.MinLvr2_4, _minLvr24Table },
        };

        private static Dictionary<LvrVoltage, int> _lvrVoltageIndexMapping = new Dictionary<LvrVoltage, int>()
        {
            {LvrVoltage.MinLvr3_3, _lvr33Index },
            {LvrVoltage.MinLvr2_7, _lvr27Index },
            {LvrVoltage.MinLvr2_4, _lvr24Index },
        };

        #region Constructor

        public HwOptionNy8A051JViewModel(IMicronMaskRom maskRom, MaskOptionWindowConfig config, bool isEngineerMode = false, bool isQuanenoEngineerMode = false)
            : base(maskRom, config, isEngineerMode: isEngineerMode, isQuanenoEngineerMode: isQuanenoEngineerMode)
        {
        }

        #endregion

        #region Virtual Function

        protected override void Load(string filePath)
        {
            // Read as an NY8MaskRom for its chip-specific fields; the result is used below without
            // a null check, so Load relies on _maskRom having that type.
            var nyMaskRom = _maskRom as NY8MaskRom;

            // Base loading runs first, so every value set below takes effect after it.
            base.Load(filePath);

            OscFrequencyVm.DisableEHxt = true;
            OscFrequencyVm.ExtRangeText = "455 KHz ~ 4 MHz";

            // Sets the sync option's enable state from the current Timer0 source; the stored mode
            // is assigned further down, after this step may have forced it to Enable.
            SetExCkiSyncModeStatus();

            // Re-runs the same check whenever the Timer0 source changes, so the sync option stays
            // disabled and set to Enable unless the source is ExternalCki.
            Timer0SourceVm.Timer0SourceChangedAction = SetExCkiSyncModeStatus;

            // Five columns by two rows, with the always-on choice at column 0, row 1.
            LvrVm.LvrColumnNum = 5;
            LvrVm.LvrRowNum = 2;
            LvrVm.AlwaysOnColumn = 0;
            LvrVm.AlwaysOnRow = 1;
            LvrVm.HaltModeOptionVisibility = Visibility.Visible;
            // The TMx HRC flag is set before the change callback is hooked and before
            // CheckLvrRange runs, so the first range check sees the stored value.
            LvrVm.UseTMxHRC = nyMaskRom.Use_TMx_HRC == OptionSwitch.Enable;
            LvrVm.UseTMxHRCVisibility = Visibility.Visible;
            LvrVm.UseTMxHRCChanged = CheckLvrRange;

            // Applies the TMx HRC limits before the stored voltage is considered, so the
            // comparison below is made against whatever voltage those limits left in LvrVm.
            CheckLvrRange();

            // Keeps the voltage chosen by CheckLvrRange only when TMx HRC is on and the comparer
            // returns false; otherwise the voltage stored in the mask ROM is loaded and checked
            // against the lowest voltage for the ROM's IRC frequency.
            if (Ny8LvrCompareConverter.CompareLvrVoltage(LvrVm.LvrVoltage, nyMaskRom.LvrVoltage) || !LvrVm.UseTMxHRC)
            {
                LvrVm.LvrVoltage = nyMaskRom.LvrVoltage;
                CheckLowestLvrVoltage(nyMaskRom, nyMaskRom.IrcFreq);
            }

            ExCkiSyncModeVm.ExCkiSyncMode = nyMaskRom.ExCkiSyncMode;
            ExCkiSyncModeVm.ExCkiHeader = ExCkiHeader;

            StartupClockVm.PowerOnClock = nyMaskRom.PowerOnClock;
            // Start-up clock labels are built from the ROM's oscillator modes here and later
            // refreshed from OscFrequencyVm in ChangeLvrVoltageStatus and
            // GetInternalTimerSourceText.
            StartupClockVm.HighFreqText = GetHighFrequencyString(nyMaskRom.HighOsc);
            StartupClockVm.LowFreqText = GetLowFrequencyString(nyMaskRom.LowOsc);

            ReadOutputDataVm.ReadIoSource = nyMaskRom.ReadIoSource;

            TriggerLevelVm.Schmit = nyMaskRom.Schmit;
            TriggerLevelVm.VIH = nyMaskRom.InputVoltageHighLevel;
            TriggerLevelVm.VIL = nyMaskRom.InputVoltageLowLevel;
            TriggerLevelVm.MarginSchmit = new Thickness(5);
            TriggerLevelVm.MarginVIH = new Thickness(0, 5, 5, 5);
            TriggerLevelVm.MarginVIL = new Thickness(0, 5, 5, 5);
            TriggerLevelVm.VihVoltageCMOSText = VihVoltageCMOSText;
            TriggerLevelVm.VihVoltageTTLText = VihVoltageTTLText;

            // The crystal-related controls are hidden for NY8A054D and shown for every other ID.
            LXtalCurrentEnhanceVm.ControlVisibility = nyMaskRom.Id == MaskRomId.NY8A054D ? Visibility.Collapsed : Visibility.Visible;
            LXtalCurrentEnhanceVm.LXtalCurrentEnhance = nyMaskRom.LXtalCurrentEnhance;

            BuildInCapVm.ControlVisibility = nyMaskRom.Id == MaskRomId.NY8A054D ? Visibility.Collapsed : Visibility.Visible;
            BuildInCapVm.BuildInCap = nyMaskRom.ELxtBuildInCap;

            BackupVm.ControlVisibility = nyMaskRom.Id == MaskRomId.NY8A054D ? Visibility.Collapsed : Visibility.Visible;
            BackupVm.Xtl32SpeedUp = nyMaskRom.Xtl32KSpeedUp;

            // One sink type is applied to every IO model: Current6mA maps to Small and any other
            // value to Large. Save reads it back from a single model, so all models must keep the
            // same type.
            var sinkType = nyMaskRom.SinkDriveCurrent == SinkDriveCurrentType.Current6mA ? SinkType.Small : SinkType.Large;
            foreach (var ioModel in IoModelGroup)
            {
                ioModel.SinkType = sinkType;
            }

            // Option one places PWM2 on PB1 and option two, the default, on PB4; PWM3 below
            // likewise chooses between PB0 and PB5.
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

            PB3InputTypeVm.HeaderText = PB3InputTypeHeader;
            PB3InputTypeVm.OptionOneText = PB3InputTypeOption1;
            PB3InputTypeVm.OptionTwoText = PB3InputTypeOption2;
            // For PB3, option one is register control and is the default.
            PB3InputTypeVm.DefaultOption = OptionSelect.OptionOne;

            // Output current options are shown only for NY8A051H.
            OutputCurrentVisibility = nyMaskRom.Id == MaskRomId.NY8A051H ? Visibility.Visible : Visibility.Collapsed;

            // Layout is set last, after all values are loaded.
            LayoutChange();
        }

        /// <summary>
        /// Disables the IR current and noise filter options and shows the controls specific to this
        /// chip, including the Schmitt option of the trigger level control; it sets visibility and
        /// enable states only, no option values.
        /// </summary>
        protected override void LayoutChange()
        {
            IrCurrentVm.IsEnable = false;
            NoiseFilterVm.IsEnable = false;

            StartupTimeVm.LowTimeVisibility = Visibility.Visible;
            ExCkiSyncModeVm.ControlVisibility = Visibility.Visible;
            StartupClockVm.ControlVisibility = Visibility.Visible;
            ReadOutputDataVm.ControlVisibility = Visibility.Visible;
            Timer0BorderVisibility = Visibility.Visible;

            TriggerLevelVm.ControlVisibility = Visibility.Visible;
            TriggerLevelVm.SchmitVisibility = Visibility.Visible;
        }

        /// <summary>
        /// Copies the edited values into the mask ROM before base.Save runs, so they are in place
        /// when the base class saves to filePath.
        /// </summary>
        protected override void Save(string filePath)
        {
            _maskRom.ExCkiSyncMode = ExCkiSyncModeVm.ExCkiSyncMode;
            _maskRom.Schmit = TriggerLevelVm.Schmit;
            _maskRom.InputVoltageHighLevel = TriggerLevelVm.VIH;
            _maskRom.InputVoltageLowLevel = TriggerLevelVm.VIL;
            _maskRom.PowerOnClock = StartupClockVm.PowerOnClock;
            _maskRom.ReadIoSource = ReadOutputDataVm.ReadIoSource;

            _maskRom.LXtalCurrentEnhance = LXtalCurrentEnhanceVm.LXtalCurrentEnhance;
            _maskRom.ELxtBuildInCap = BuildInCapVm.BuildInCap;
            _maskRom.Xtl32KSpeedUp = BackupVm.Xtl32SpeedUp;

            // All IO models share one sink type (see Load and CustomCellChanged), so the fourth
            // model stands for the group; this needs at least four models. Small saves as
            // Current6mA, Large as Current20mA.
            _maskRom.SinkDriveCurrent = IoModelGroup[3].SinkType == SinkType.Small
                ? SinkDriveCurrentType.Current6mA
                : SinkDriveCurrentType.Current20mA;

            _maskRom.Use_TMx_HRC = LvrVm.UseTMxHRC ? OptionSwitch.Enable : OptionSwitch.Disable;
            base.Save(filePath);
        }

        /// <summary>
        /// Called for each pin while loading. Every model first gets the sink drive column instead
        /// of the sink column, then port B pins are special-cased. PWM locations are read from the
        /// option-one pins, PB0 for PWM3 and PB1 for PWM2: PWM output Enable selects option one,
        /// anything else option two.
        /// </summary>
        protected override void CustomLoadIoModel(IoModel model, NY8MicronPin pin, List<MicronPinFunction> functionList)
        {
            model.SinkVisibility = Visibility.Collapsed;
            model.SinkDriveVisibility = Visibility.Visible;

            if (pin.Port == MicronPort.IoPortB && pin.Feet == 0)
            {
                Pwm3LocationVm.Option = pin.PwmOutput == OptionSwitch.Enable ? OptionSelect.OptionOne : OptionSelect.OptionTwo;

                PB0OutputCurrentVm.HeaderText = PB0OutputCurrentHeader;
                PB0OutputCurrentVm.OutputCurrent = pin.OutputCurrent;
                PB0OutputCurrentVm.ControlVisibility = Visibility.Visible;
            }

            if (pin.Port == MicronPort.IoPortB && pin.Feet == 1)
            {
                Pwm2LocationVm.Option = pin.PwmOutput == OptionSwitch.Enable ? OptionSelect.OptionOne : OptionSelect.OptionTwo;

                PB1OutputCurrentVm.HeaderText = PB1OutputCurrentHeader;
                PB1OutputCurrentVm.OutputCurrent = pin.OutputCurrent;
                PB1OutputCurrentVm.ControlVisibility = Visibility.Visible;
            }

            if (pin.Port == MicronPort.IoPortB && pin.Feet == 2)
            {
                PB2OutputCurrentVm.HeaderText = PB2OutputCurrentHeader;
                PB2OutputCurrentVm.OutputCurrent = pin.OutputCurrent;
                PB2OutputCurrentVm.ControlVisibility = Visibility.Visible;
            }

            // PB3 shows the plain sink column instead of sink drive. An input type register
            // control of Disable maps to option two; any other value maps to option one.
            if (pin.Port == MicronPort.IoPortB && pin.Feet == 3)
            {
                model.SinkVisibility = Visibility.Visible;
                model.SinkDriveVisibility = Visibility.Collapsed; 

                PB3InputTypeVm.Option = pin.InputTypeRegisterControl == OptionSwitch.Disable
                    ? OptionSelect.OptionTwo
                    : OptionSelect.OptionOne;
            }

            // On NY8A051H, PB0 to PB2 also hide the sink drive column; this runs last, so it
            // overrides the defaults set at the top.
            if (_maskRom.Id == MaskRomId.NY8A051H && pin.Port == MicronPort.IoPortB)
            {
                if (pin.Feet == 0 || pin.Feet == 1 || pin.Feet == 2)
                {
                    model.SinkDriveVisibility = Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// Writes the options back to the pins. For PWM2, PB1 gets PWM output Enable when option
        /// one is chosen and PB4 when option two is, so exactly one of the two is enabled; PWM3
        /// does the same with PB0 and PB5. Output currents of PB0 to PB2 and the PB3 input type are
        /// saved alongside.
        /// </summary>
        protected override void CustomSaveIoModel(IoModel model, NY8MicronPin pin)
        {
            if (pin.Port == MicronPort.IoPortB && pin.Feet == 1)
            {
                pin.PwmOutput = Pwm2LocationVm.Option == OptionSelect.OptionOne
                    ? OptionSwitch.Enable
                    : OptionSwitch.Disable;

                pin.OutputCurrent = PB1OutputCurrentVm.OutputCurrent;
            }

            if (pin.Port == MicronPort.IoPortB && pin.Feet == 4)
            {
                pin.PwmOutput = Pwm2LocationVm.Option == OptionSelect.OptionTwo
                    ? OptionSwitch.Enable
                    : OptionSwitch.Disable;
            }

            if (pin.Port == MicronPort.IoPortB && pin.Feet == 0)
            {
                pin.PwmOutput = Pwm3LocationVm.Option == OptionSelect.OptionOne
                    ? OptionSwitch.Enable
                    : OptionSwitch.Disable;

                pin.OutputCurrent = PB0OutputCurrentVm.OutputCurrent;
            }

            if (pin.Port == MicronPort.IoPortB && pin.Feet == 5)
            {
                pin.PwmOutput = Pwm3LocationVm.Option == OptionSelect.OptionTwo
                    ? OptionSwitch.Enable
                    : OptionSwitch.Disable;
            }

            if (pin.Port == MicronPort.IoPortB && pin.Feet == 2)
            {
                pin.OutputCurrent = PB2OutputCurrentVm.OutputCurrent;
            }

            if (pin.Port == MicronPort.IoPortB && pin.Feet == 3)
            {
                // Option two saves as Disable and option one as Enable, the reverse of the mapping
                // used when loading.
                pin.InputTypeRegisterControl = PB3InputTypeVm.Option == OptionSelect.OptionTwo
                    ? OptionSwitch.Disable
                    : OptionSwitch.Enable;
            }
        }

        /// <summary>
        /// Handles a click on a grid cell, with the action chosen by how the column header text
        /// starts.
        /// </summary>
        protected override void CustomCellChanged(IoModel item, object header)
        {
            if (header.ToString().StartsWith("Small"))
            {
                // Clicks on models showing neither sink column are ignored, for example PB0 to PB2
                // on NY8A051H.
                if (item.SinkVisibility != Visibility.Visible && item.SinkDriveVisibility != Visibility.Visible) return;

                // Flips the clicked model between Small and Large and copies the result to every
                // model, keeping the shared sink type that Save relies on; clicking any Large cell
                // sets all models to Small.
                item.SinkType = item.SinkType == SinkType.Small ? SinkType.Large : SinkType.Small;
                foreach (var ioModel in IoModelGroup)
                {
                    ioModel.SinkType = item.SinkType;
                }
            }

            if (header.ToString().StartsWith("PWM1"))
            {
                // Clicks are ignored on models whose PWM column is hidden.
                if (item.PwmVisibility != Visibility.Visible) return;

                // Toggling goes from PWM (with or without pull-up) to CMOS, or from anything else to PWM with pull-up.
                item.IoType = item.IoType == IoType.Pwm || item.IoType == IoType.PwmWithPullUp ? IoType.Cmos : IoType.PwmWithPullUp;
            }
        }

        #endregion

        #region Function

        /// <summary>
        /// Refreshes the low-frequency start-up text and the crystal controls after the base
        /// update. When the low oscillator is IntClass2LowFreqCrystal, the current LVR voltage is
        /// captured and put back around ChangeLvrVoltageStatus, since that call may change it.
        /// </summary>
        protected override void GetInternalTimerSourceText()
        {
            StartupClockVm.LowFreqText = GetLowFrequencyString(OscFrequencyVm.LowOsc);
            base.GetInternalTimerSourceText();
            SetBackUpControlStatus();
            SetEnhanceCurrentStatus();
            SetBuildInCapStatus();
            if (OscFrequencyVm.LowOsc == OscMode.IntClass2LowFreqCrystal)
            {
                RestoreLvrVoltageStatus(LvrVm.LvrVoltage);
            }
        }

        /// <summary>
        /// Updates the high-frequency text and crystal controls, runs the base LVR update, then
        /// CheckLvrRange, so the TMx HRC limits are applied on top of the base ones. With TMx HRC
        /// off, CheckLvrRange calls the base update a second time.
        /// </summary>
        protected override void ChangeLvrVoltageStatus()
        {
            StartupClockVm.HighFreqText = GetHighFrequencyString(OscFrequencyVm.HighOsc);
            SetBackUpControlStatus();
            SetEnhanceCurrentStatus();
            SetBuildInCapStatus();
            base.ChangeLvrVoltageStatus();
            CheckLvrRange();
        }

        private void SetBackUpControlStatus()
        {
            // The backup control is usable only with an external low-frequency crystal on either
            // oscillator; otherwise its speed-up is forced to Disable, which Save then writes.
            BackupVm.IsEnable = OscFrequencyVm.LowOsc == OscMode.ExtInt2LowFreqCrystal ||
                                OscFrequencyVm.HighOsc == OscMode.ExtLowFreqCrystal;
            // The prefix is ExtText when the high oscillator is ExtLowFreqCrystal and ELxtText
            // otherwise; the same choice builds the enhance current and load capacitance labels.
            BackupVm.OptionName = (OscFrequencyVm.HighOsc == OscMode.ExtLowFreqCrystal
                                      ? ExtText
                                      : ELxtText) +
                                  "Backup Control";
            if (!BackupVm.IsEnable)
            {
                BackupVm.Xtl32SpeedUp = OptionSwitch.Disable;
            }

            // With ExtLowFreqCrystal on the high oscillator, only 0 pF stays selectable and it is
            // selected. If the low oscillator is also ExtInt2LowFreqCrystal, the next block
            // re-enables the other choices but leaves the value at Internal0pF; with neither mode,
            // the choices are left as they were.
            if (OscFrequencyVm.HighOsc == OscMode.ExtLowFreqCrystal)
            {
                BuildInCapVm.Is7pFEnabled = false;
                BuildInCapVm.Is9pFEnabled = false;
                BuildInCapVm.Is12_5pFEnabled = false;
                BuildInCapVm.BuildInCap = ELxtBuildInCap.Internal0pF;
            }
            if (OscFrequencyVm.LowOsc == OscMode.ExtInt2LowFreqCrystal)
            { 
                BuildInCapVm.Is7pFEnabled = true;
                BuildInCapVm.Is9pFEnabled = true;
                BuildInCapVm.Is12_5pFEnabled = true;
            }
        }

        private void SetEnhanceCurrentStatus()
        {
            LXtalCurrentEnhanceVm.OptionName = (OscFrequencyVm.HighOsc == OscMode.ExtLowFreqCrystal
                                                   ? ExtText
                                                   : ELxtText) +
                                               "Enhance Current";

            // Enabled under the same oscillator condition as the backup control; when disabled,
            // the option is reset to Disable.
            LXtalCurrentEnhanceVm.IsEnable = OscFrequencyVm.LowOsc == OscMode.ExtInt2LowFreqCrystal ||
                                             OscFrequencyVm.HighOsc == OscMode.ExtLowFreqCrystal;

            if (!LXtalCurrentEnhanceVm.IsEnable)
            {
                LXtalCurrentEnhanceVm.LXtalCurrentEnhance = LXtalCurrentEnhance.Disable;
            }
        }

        private void SetBuildInCapStatus()
        {
            BuildInCapVm.OptionName = (OscFrequencyVm.HighOsc == OscMode.ExtLowFreqCrystal
                                          ? ExtText
                                          : ELxtText) +
                                      "Load Capacitance";

            // Enabled under the same condition; its value is not reset here, as
            // SetBackUpControlStatus sets the capacitance for the high-oscillator case.
            BuildInCapVm.IsEnable = OscFrequencyVm.LowOsc == OscMode.ExtInt2LowFreqCrystal ||
                                    OscFrequencyVm.HighOsc == OscMode.ExtLowFreqCrystal;
        }

        private void SetExCkiSyncModeStatus()
        {
            ExCkiSyncModeVm.IsEnable = Timer0SourceVm.Timer0Source == TimerSource.ExternalCki;
            if (!ExCkiSyncModeVm.IsEnable)
            {
                // A disabled sync option is set to Enable, unlike the crystal options, which are
                // set to Disable.
                ExCkiSyncModeVm.ExCkiSyncMode = OptionSwitch.Enable;
            }
        }

        /// <summary>
        /// Runs the full LVR update and then puts the given voltage back, overriding any change the
        /// update made to LvrVm.LvrVoltage.
        /// </summary>
        private void RestoreLvrVoltageStatus(LvrVoltage currentVoltage)
        {
            ChangeLvrVoltageStatus();
            LvrVm.LvrVoltage = currentVoltage;
        }

        /// <summary>
        /// Applies the TMx HRC voltage floor. The key pairs the high IRC frequency, or the high
        /// crystal or crystal setting when the high oscillator is an external crystal, with the
        /// instruction clock. Example: IrcFreq90K with Fosc16 gives MinLvr2_7 and index 6, so
        /// entries 6 to 9 are enabled; an unlisted pair uses MinLvr2_4 and index 5, enabling 5 to
        /// 9.
        /// </summary>
        private void CheckLvrRange()
        {
            if (LvrVm.UseTMxHRC)
            {
                var frequency = OscFrequencyVm.HighIrcFreq;
                if (OscFrequencyVm.HighOsc == OscMode.ExtHighFreqCrystal)
                {
                    frequency = OscFrequencyVm.HighCrystal;
                }
                else if (OscFrequencyVm.HighOsc == OscMode.ExtLowFreqCrystal)
                {
                    frequency = OscFrequencyVm.Crystal;
                }

                var key = Tuple.Create(frequency, OscFrequencyVm.InstructionClock);
                LvrVoltage minVoltage;
                if (!TMxHRC_FreqMinLvrVoltageMapping.TryGetValue(key, out minVoltage))
                {
                    minVoltage = LvrVoltage.MinLvr2_4;
                }

                var enableStatus = LvrVm.GetLvrEnableStatus();
                int index;
                if (!_lvrVoltageIndexMapping.TryGetValue(minVoltage, out index)) return;
                // Nothing changes when the choice at the minimum's index is currently disabled in
                // LvrVm; the table is applied only while that choice is enabled.
                if (!enableStatus[index]) return;

                bool[] enableTable;
                if (!_lvrVoltageTableMapping.TryGetValue(minVoltage, out enableTable)) return;

                LvrVm.SetLvrEnable(enableTable);

                // The default and the selected voltage are each replaced by the minimum when the
                // comparer returns true for them against it.
                if (Ny8LvrCompareConverter.CompareLvrVoltage(LvrVm.DefaultVoltage, minVoltage))
                {
                    LvrVm.DefaultVoltage = minVoltage;
                }

                if (Ny8LvrCompareConverter.CompareLvrVoltage(LvrVm.LvrVoltage, minVoltage))
                {
                    LvrVm.LvrVoltage = minVoltage;
                }
            }
            else
            {
                // With TMx HRC off, the base LVR rules apply instead; this branch also runs when
                // the option is turned off, through UseTMxHRCChanged.
                base.ChangeLvrVoltageStatus();
            }
        }

        #endregion

        #region ViewModel

        /// <summary>
        /// Bindable properties that raise PropertyChanged only when the value actually changes.
        /// </summary>
        public Visibility Timer0BorderVisibility
        {
            get { return _timer0BorderVisibility; }
            set
            {
                if (_timer0BorderVisibility == value) return;
                _timer0BorderVisibility = value;
                RaisePropertyChanged(nameof(Timer0BorderVisibility));
            }
        }

        public Visibility Timer0SourceVisibility
        {
            get { return _timer0SourceVisibility; }
            set
            {
                if (_timer0SourceVisibility == value) return;
                _timer0SourceVisibility = value;
                RaisePropertyChanged(nameof(Timer0SourceVisibility));
            }
        }

        public Visibility OutputCurrentVisibility
        {
            get { return _outputCurrentVisibility; }
            set
            {
                if (_outputCurrentVisibility == value) return;
                _outputCurrentVisibility = value;
                RaisePropertyChanged(nameof(OutputCurrentVisibility));
            }
        }

        /// <summary>
        /// Sub view models are created once and never replaced, so bindings to them stay valid;
        /// Load and Save move values between them and the mask ROM.
        /// </summary>
        public ExCkiSyncModeViewModel ExCkiSyncModeVm { get; } = new ExCkiSyncModeViewModel();

        public PowerOnClockViewModel StartupClockVm { get; } = new PowerOnClockViewModel();

        public ReadIoSourceViewModel ReadOutputDataVm { get; } = new ReadIoSourceViewModel();

        public InputVoltageLevelOptionViewModel TriggerLevelVm { get; } = new InputVoltageLevelOptionViewModel();

        public LXtalCurrentEnhanceViewModel LXtalCurrentEnhanceVm { get; } = new LXtalCurrentEnhanceViewModel();

        public BuildInCapViewModel BuildInCapVm { get; } = new BuildInCapViewModel();

        public Xtl32SpeedUpViewModel BackupVm { get; } = new Xtl32SpeedUpViewModel();

        /// <summary>
        /// Three instances of the same two-option view model, told apart by the header and option
        /// texts set in Load.
        /// </summary>
        public CustomTwoOptionViewModel Pwm2LocationVm { get; } = new CustomTwoOptionViewModel();

        public CustomTwoOptionViewModel Pwm3LocationVm { get; } = new CustomTwoOptionViewModel();

        public CustomTwoOptionViewModel PB3InputTypeVm { get; } = new CustomTwoOptionViewModel();

        /// <summary>
        /// Output current options for PB0 to PB2, filled and shown by CustomLoadIoModel and saved
        /// by CustomSaveIoModel.
        /// </summary>
        public OutputCurrentOptionViewModel PB0OutputCurrentVm { get; } = new OutputCurrentOptionViewModel();

        public OutputCurrentOptionViewModel PB1OutputCurrentVm { get; } = new OutputCurrentOptionViewModel();

        public OutputCurrentOptionViewModel PB2OutputCurrentVm { get; } = new OutputCurrentOptionViewModel();

        #endregion

        #region Private Field

        /// <summary>
        /// Header and option texts shown in the option controls; the PWM pin texts name the pins
        /// that CustomSaveIoModel enables for each option.
        /// </summary>
        private const string ExCkiHeader = "EX__CKI to Inst. Clock";

        private const string Pwm2LocationHeader = "PWM2 Output Pin";
        private const string Pwm2Pin1 = "PB1";
        private const string Pwm2Pin2 = "PB4";

        private const string Pwm3LocationHeader = "PWM3 Output Pin";
        private const string Pwm3Pin1 = "PB0";
        private const string Pwm3Pin2 = "PB5";

        private const string PB0OutputCurrentHeader = "PB0 ";
        private const string PB1OutputCurrentHeader = "PB1 ";
        private const string PB2OutputCurrentHeader = "PB2 ";

        private const string PB3InputTypeHeader = "PB.3 Input Type";
        private const string PB3InputTypeOption1 = "Register Control";
        private const string PB3InputTypeOption2 = "High-Level Hold + 1M";

        /// <summary>
        /// Texts handed to the trigger level control for its VIH choices.
        /// </summary>
        private const string VihVoltageCMOSText = "0.8VDD";
        private const string VihVoltageTTLText = "0.6VDD";

        /// <summary>
        /// Backing fields for the bindable visibility properties above.
        /// </summary>
        private Visibility _timer0BorderVisibility;
        private Visibility _timer0SourceVisibility;
        private Visibility _outputCurrentVisibility;

        /// <summary>
        /// Label prefixes chosen by the crystal option methods according to the high oscillator
        /// mode.
        /// </summary>
        private const string ELxtText = "E__LXT ";
        private const string ExtText = "E__XT ";

        #endregion
    }
}
