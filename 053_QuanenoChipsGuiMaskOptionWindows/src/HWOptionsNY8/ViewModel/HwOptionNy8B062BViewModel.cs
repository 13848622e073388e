/*
 * Extends the A056A hardware-option view model with a trigger-level panel, a built-in capacitor
 * option and a PWM location option, and ties the capacitor choice to the LVR settings. Load runs
 * base.Load and then copies those three values from the NY8 mask ROM into their child view models.
 * Save writes them back into the ROM before base.Save runs. The built-in capacitor and the LVR
 * voltage change each other through OnBuildInCapChanged, GetInternalTimerSourceText and
 * ChangeLvrVoltageStatus. When the high oscillator is Ircm, the LVR options come from tables keyed
 * by the mask ROM id.
 */
using Quaneno.Chips.Gui.Microns;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.Model;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel.UserControls;
using Quaneno.Core;
using System;
using System.Collections.Generic;
using System.Windows;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel
{
    public class HwOptionNy8B062BViewModel : HwOptionNy8A056AViewModel
    {
        private const string PcPullHighStrengthText = "PC Pull-High Resistor";

        private readonly InputVoltageLevelOptionViewModel _triggerLevelVm = new InputVoltageLevelOptionViewModel();
        private readonly BuildInCapViewModel _buildInCapVm = new BuildInCapViewModel();
        private readonly PwmLocationOptionViewModel _pwmLocationVm = new PwmLocationOptionViewModel();
        private Visibility _engineerControlVisibility;

        public InputVoltageLevelOptionViewModel TriggerLevelVm => _triggerLevelVm;
        public BuildInCapViewModel BuildInCapVm => _buildInCapVm;
        public PwmLocationOptionViewModel PwmLocationVm => _pwmLocationVm;

        public Visibility EngineerControlVisibility
        {
            get => _engineerControlVisibility;
            set
            {
                // Returns early on an equal value, so bound views get a change notification only
                // when the visibility really changes.
                if (_engineerControlVisibility == value) return;
                _engineerControlVisibility = value;
                RaisePropertyChanged(nameof(EngineerControlVisibility));
            }
        }

        public HwOptionNy8B062BViewModel(IMicronMaskRom maskRom, MaskOptionWindowConfig config, bool isEngineerMode = false, bool isQuanenoEngineerMode = false)
            : base(maskRom, config, isEngineerMode, isQuanenoEngineerMode)
        { }


        protected override void Load(string filePath)
        {
            // The cast throws InvalidCastException if the mask ROM is not an NY8MaskRom, and that
            // happens before any loading starts.
            NY8MaskRom maskRomNew = (NY8MaskRom)_maskRom;
            // Everything below runs after base.Load, so it overwrites any values base.Load gave
            // these properties.
            base.Load(filePath);
            this.OscFrequencyVm.MHz_20_Visibility = Visibility.Collapsed;
            // Lays out the LVR grid as 5 columns by 2 rows, with the always-on cell at column 0,
            // row 1.
            this.LvrVm.LvrColumnNum = 5;
            this.LvrVm.LvrRowNum = 2;
            this.LvrVm.AlwaysOnColumn = 0;
            this.LvrVm.AlwaysOnRow = 1;
            LvrVm.HaltModeOptionVisibility = Visibility.Visible;

            TriggerLevelVm.VIH = maskRomNew.InputVoltageHighLevel;
            TriggerLevelVm.VIL = maskRomNew.InputVoltageLowLevel;
            TriggerLevelVm.PortText = string.Empty;
            TriggerLevelVm.MarginVIH = new Thickness(5d);
            TriggerLevelVm.MarginVIL = new Thickness(5d);

            BuildInCapVm.BuildInCap = maskRomNew.ELxtBuildInCap;
            // The handler is attached only after the stored capacitor value has been assigned.
            BuildInCapVm.BuildInCapChanged = OnBuildInCapChanged;

            PwmLocationVm.IsEnable = true;
            PwmLocationVm.PwmAtDefaultLocation = maskRomNew.Pwm1Pwm2AtDefaultLocation;
        }

        /// <summary>
        /// Choosing any capacitor drops an Lvr_3P6 selection to None and turns off Lvr16; other
        /// voltages stay as they are. For example, Lvr_3P6 with a capacitor chosen becomes None,
        /// with Lvr16Enable false. Going back to None recomputes the LVR options and keeps the
        /// current voltage.
        /// </summary>
        private void OnBuildInCapChanged()
        {
            if (BuildInCapVm.BuildInCap != ELxtBuildInCap.None) // Clear Lvr16 enable mask and set LvrVoltag to none
            {
                if (LvrVm.LvrVoltage == LvrVoltage.Lvr_3P6)
                {
                    LvrVm.LvrVoltage = LvrVoltage.None;
                }

                LvrVm.Lvr16Enable = false;
            }
            else
            {
                RestoreLvrVoltageStatus(LvrVm.LvrVoltage);
            }
        }

        /// <summary>
        /// ChangeLvrVoltageStatus can overwrite LvrVm.LvrVoltage; in the Ircm path it sets the
        /// table default. The caller's voltage is therefore taken as an argument beforehand and put
        /// back afterwards.
        /// </summary>
        private void RestoreLvrVoltageStatus(LvrVoltage currentVoltage)
        {
            // Update Lvr option
            this.ChangeLvrVoltageStatus();

            this.LvrVm.LvrVoltage = currentVoltage;
        }

        protected override void GetInternalTimerSourceText()
        {
            base.GetInternalTimerSourceText();

            // The capacitor control stays editable only while the low oscillator is Ertc.
            this.SetBuildInCapStatus();

            if (this.OscFrequencyVm.LowOsc == OscMode.Ircm)
            {
                this.RestoreLvrVoltageStatus(this.LvrVm.LvrVoltage);
            }

            if (this.OscFrequencyVm.LowOsc == OscMode.Ertc) // Ertc
            {
                // Selecting Ertc always forces the capacitor to OptionBit7IsClear, whatever was
                // chosen before.
                this.BuildInCapVm.BuildInCap = ELxtBuildInCap.OptionBit7IsClear;
            }
        }

        private void SetBuildInCapStatus()
        {
            this.BuildInCapVm.IsEnable = this.OscFrequencyVm.LowOsc == OscMode.Ertc;
        }

        /// <summary>
        /// Does not call base.LayoutChange. It enables and shows this variant's extra controls
        /// directly.
        /// </summary>
        protected override void LayoutChange()
        {
            this.IrCurrentVm.IsEnable = true;
            this.NoiseFilterVm.IsEnable = true;

            this.PaPullHighVm.ControlVisibility = Visibility.Visible;
            this.PbPullHighVm.ControlVisibility = Visibility.Visible;
            this.StartupTimeVm.LowTimeVisibility = Visibility.Visible;
            this.ExCkiSyncModeVm.ControlVisibility = Visibility.Visible;
            this.PowerOnClockVm.ControlVisibility = Visibility.Visible;
            this.ReadIoSourceVm.ControlVisibility = Visibility.Visible;
            this.Timer16BitModeVm.ControlVisibility = Visibility.Visible;
            this.Xtl32SpeedUpVm.ControlVisibility = Visibility.Visible;

            Timer0BorderVisibility = Visibility.Visible;

            TriggerLevelVm.ControlVisibility = Visibility.Visible;
        }

        protected override void Save(string filePath)
        {
            // The trigger levels, capacitor and PWM location go into the ROM object before
            // base.Save, so they are already there when base.Save runs.
            NY8MaskRom maskRomNew = (NY8MaskRom)_maskRom;
            maskRomNew.InputVoltageHighLevel = TriggerLevelVm.VIH;
            maskRomNew.InputVoltageLowLevel = TriggerLevelVm.VIL;
            maskRomNew.ELxtBuildInCap = BuildInCapVm.BuildInCap;
            maskRomNew.Pwm1Pwm2AtDefaultLocation = PwmLocationVm.PwmAtDefaultLocation;
            base.Save(filePath);
        }

        /// <summary>
        /// Every pin shows the sink column. Pins that support LED show the small-sink choice
        /// instead of sink drive.
        /// </summary>
        protected override void CustomLoadIoModel(IoModel model, NY8MicronPin pin, List<MicronPinFunction> functionList)
        {
            model.SinkVisibility = Visibility.Visible;
            model.SmallSinkVisibility = Visibility.Collapsed;
            model.SinkDriveVisibility = Visibility.Visible;

            if (pin.Supports(MicronPinFunction.Led))
            {
                model.SmallSinkVisibility = Visibility.Visible;
                model.SinkDriveVisibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Only headers starting with "Small" act; header.ToString() throws if header is null. Such
        /// a click swaps SinkType between Small and SinkDriver.
        /// </summary>
        protected override void CustomCellChanged(IoModel item, object header)
        {
            if (header.ToString().StartsWith("Small"))
            {
                // Nothing changes when the pin has neither the small-sink nor the sink-drive
                // column visible, or when the whole sink column is hidden.
                if ((item.SmallSinkVisibility != Visibility.Visible
                    && item.SinkDriveVisibility != Visibility.Visible)
                    || this.SinkColumnVisibility != Visibility.Visible)
                {
                    return;
                }

                // Pb1 stays locked while the IR current is Small.
                if (this.IrCurrentVm.IrCurrent == PwmCurrent.Small
                    && item.PinName == Pb1Text)
                {
                    return;
                }

                item.SinkType = item.SinkType == Model.SinkType.Small ? SinkType.SinkDriver : SinkType.Small;
            }
        }

        protected override void ChangeLvrVoltageStatus()
        {
            base.ChangeLvrVoltageStatus();
            // An Rtc or Xt high oscillator clears the built-in capacitor.
            if (this.OscFrequencyVm.HighOsc == OscMode.Rtc || this.OscFrequencyVm.HighOsc == OscMode.Xt)
            {
                this.BuildInCapVm.BuildInCap = ELxtBuildInCap.None;
            }

            // 2T is turned off only for Rtc with a K128 crystal. In that case a Default
            // instruction clock is moved to Fhirc.
            this.OscFrequencyVm.Enable2T = this.Is2TEnable();
            if (!this.OscFrequencyVm.Enable2T
                && this.OscFrequencyVm.InstructionClock == InstructionClockSelection.Default)
            {
                this.OscFrequencyVm.InstructionClock = InstructionClockSelection.Fhirc;
            }

            if (this.OscFrequencyVm.HighOsc == OscMode.Ircm)
            {
                // If the mask ROM id has no table, the method returns and leaves the LVR state
                // exactly as base.ChangeLvrVoltageStatus set it.
                if (!LvrIrcTableMapping.TryGetValue(this._maskRom.Id, out Dictionary<IrcFreq, LvrConfig[]> ircLvrMapping))
                {
                    return;
                }

                if (!ircLvrMapping.TryGetValue(IrcFreq.Ircm, out LvrConfig[] ircmLvrArray))
                {
                    // With no Ircm entry, all 11 LVR options are enabled. The first option is
                    // disabled only for Irch with the Default clock, and both voltages are reset
                    // to None.
                    var fullEnable = new bool[] { true, true, true, true, true, true,
                        true, true, true, true, true };
                    if (this.OscFrequencyVm.HighIrcFreq == IrcFreq.Irch
                        && this.OscFrequencyVm.InstructionClock == InstructionClockSelection.Default)
                    {
                        fullEnable[0] = false;
                    }

                    this.LvrVm.SetLvrEnable(fullEnable);
                    this.LvrVm.LvrVoltage = LvrVoltage.None;
                    this.LvrVm.DefaultVoltage = LvrVoltage.None;
                }
                else
                {
                    int index = 0;
                    // Each frequency owns a pair of table entries: the even index is for the
                    // Default clock and the odd index for any other clock. For example, Ir8M with
                    // Fhirc gives 7. Irch and any unlisted frequency use 4 and 5, so the array
                    // needs at least 10 entries.
                    switch (this.OscFrequencyVm.HighIrcFreq)
                    {
                        case IrcFreq.Ircm:
                            index = this.OscFrequencyVm.InstructionClock == InstructionClockSelection.Default ? 0 : 1;
                            break;
                        case IrcFreq.Ir32K:
                            index = this.OscFrequencyVm.InstructionClock == InstructionClockSelection.Default ? 2 : 3;
                            break;
                        case IrcFreq.Irch:
                        default:
                            index = this.OscFrequencyVm.InstructionClock == InstructionClockSelection.Default ? 4 : 5;
                            break;
                        case IrcFreq.Ir8M:
                            index = this.OscFrequencyVm.InstructionClock == InstructionClockSelection.Default ? 6 : 7;
                            break;
                        case IrcFreq.Ir16M:
                            index = this.OscFrequencyVm.InstructionClock == InstructionClockSelection.Default ? 8 : 9;
                            break;
                    }

                    var lvrConfig = ircmLvrArray[index];
                    this.LvrVm.SetLvrEnable(lvrConfig.EnableTable);
                    this.LvrVm.LvrVoltage = lvrConfig.DefaultLvr;
                    this.LvrVm.DefaultVoltage = lvrConfig.DefaultLvr;
                    this.LvrVm.WarningVoltage = lvrConfig.WarningLvr;
                }
            }
        }

        /// <summary>
        /// Only Ircm uses this class's tables; every other mode goes to base. A missing table or
        /// frequency gives an Unknown config.
        /// </summary>
        protected override LvrConfig GetLvrConfig(OscMode mode, IrcFreq freq, InstructionClockSelection instructionClock)
        {
            Dictionary<IrcFreq, LvrConfig[]> ircLvrMapping;
            if (mode == OscMode.Ircm)
            {
                if (!LvrIrcTableMapping.TryGetValue(this._maskRom.Id, out ircLvrMapping))
                {
                    return new LvrConfig(LvrVoltage.Unknown, null, true);
                }
            }
            else
            {
                return base.GetLvrConfig(mode, freq, instructionClock);
            }

            if (ircLvrMapping.TryGetValue(freq, out LvrConfig[] lvrArray))
            {
                // The index is FreqDivider * 2, plus 1 for Fhirc. For example, a FreqDivider value
                // of 2 with Fhirc gives 5.
                int index = (int)_maskRom.FreqDivider * 2 + (instructionClock == InstructionClockSelection.Fhirc ? 1 : 0);
                return lvrArray[index];
            }

            return new LvrConfig(LvrVoltage.Unknown, null, true);
        }

        private bool Is2TEnable()
        {
            if (this.OscFrequencyVm.HighOsc == OscMode.Rtc && this.OscFrequencyVm.HighCrystal == IrcFreq.K128)
            {
                return false;
            }

            return true;
        }
    }
}
