/*
 * Extends the previous chip editor with input trigger levels, a built-in crystal capacitor, a PWM
 * location option, and a high IRC frequency that is set through a divider box. Load fills these
 * after the parent Load; that Load ends by calling this class's LayoutChange, so the trigger-level
 * control is shown too. While editing, ChangeLvrVoltageStatus and GetLvrConfig pick allowed and
 * default LVR voltages from a table keyed by chip id, IRC frequency, divider and instruction
 * clock. The capacitor handler and oscillator hooks re-run that logic and then restore the chosen
 * voltage. Save fills the ROM through the parent, overrides the IRC fields from the divider box,
 * then writes the file.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Quaneno.Chips.Gui.Microns;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.Model;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel.UserControls;
using Quaneno.Core;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel
{
    public class HwOptionNy8B062AViewModel : HwOptionNy8A056AViewModel
    {
        public HwOptionNy8B062AViewModel(IMicronMaskRom maskRom, MaskOptionWindowConfig config, bool isEngineerMode = false, bool isQuanenoEngineerMode = false)
            : base(maskRom, config, isEngineerMode, isQuanenoEngineerMode)
        {
        }

        public InputVoltageLevelOptionViewModel TriggerLevelVm
        {
            get { return _triggerLevelVm; }
        }

        public BuildInCapViewModel BuildInCapVm
        {
            get { return _buildInCapVm; }
        }

        public PwmLocationOptionViewModel PwmLocationVm
        {
            get { return _pwmLocationVm; }
        }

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
        /// The ROM is cast before base.Load, so a ROM of the wrong type fails before any state
        /// changes.
        /// </summary>
        protected override void Load(string filePath)
        {
            var ny8 = (NY8MaskRom)_maskRom;
            base.Load(filePath);

            // The plain IRC frequency box is hidden and the divider box is shown in its place,
            // loaded with the stored frequency and divider.
            OscFrequencyVm.HighIrcFreqVisibility = Visibility.Collapsed;
            OscFrequencyVm.HighIrcFreqWithDividerVm.ControlVisibility = Visibility.Visible;
            OscFrequencyVm.HighIrcFreqWithDividerVm.HighIrcFreq = ny8.IrcFreq;
            OscFrequencyVm.HighIrcFreqWithDividerVm.FreqDivider = ny8.FreqDivider;
            OscFrequencyVm.DividerBorderVisibility = Visibility.Visible;
            OscFrequencyVm.InstructionClock = ny8.InstructionClock;

            // Lays the LVR options out as a 5-by-2 grid, with the always-on option at column 0,
            // row 1.
            LvrVm.LvrColumnNum = 5;
            LvrVm.LvrRowNum = 2;
            LvrVm.AlwaysOnColumn = 0;
            LvrVm.AlwaysOnRow = 1;
            LvrVm.HaltModeOptionVisibility = Visibility.Visible;
            LvrVm.LvrVoltage = ny8.LvrVoltage;

            // Lvr28 is kept only on chips that support CX28_L2_3_L2_4. On other chips a stored
            // Lvr28 loads as Lvr32.
            if (LvrVm.LvrVoltage == LvrVoltage.Lvr28 && !ny8.Supports(HardwareFunction.CX28_L2_3_L2_4))
            {
                LvrVm.LvrVoltage = LvrVoltage.Lvr32;
            }

            TriggerLevelVm.VIH = ny8.InputVoltageHighLevel;
            TriggerLevelVm.VIL = ny8.InputVoltageLowLevel;
            TriggerLevelVm.PortText = string.Empty;
            TriggerLevelVm.MarginVIH = new Thickness(5);
            TriggerLevelVm.MarginVIL = new Thickness(5);

            // The stored capacitor value goes in before the handler is attached.
            BuildInCapVm.BuildInCap = ny8.ELxtBuildInCap;
            BuildInCapVm.BuildInCapChanged = OnBuildInCapChanged;

            PwmLocationVm.IsEnable = true;
            PwmLocationVm.PwmAtDefaultLocation = ny8.Pwm1Pwm2AtDefaultLocation;
        }

        /// <summary>
        /// Any built-in capacitor setting other than Disable rules out Lvr16: a selected Lvr16
        /// drops to Lvr12 and the option is disabled. Choosing Disable recomputes the table-driven
        /// LVR options but keeps the current voltage.
        /// </summary>
        private void OnBuildInCapChanged()
        {
            if (BuildInCapVm.BuildInCap != ELxtBuildInCap.Disable)
            {
                if (LvrVm.LvrVoltage == LvrVoltage.Lvr16)
                {
                    LvrVm.LvrVoltage = LvrVoltage.Lvr12;
                }

                LvrVm.Lvr16Enable = false;
            }
            else
            {
                RestoreLvrVoltageStatus(LvrVm.LvrVoltage);
            }
        }

        /// <summary>
        /// ChangeLvrVoltageStatus may reset LvrVoltage to a table default, so the voltage passed
        /// in, captured before the call, is put back afterwards.
        /// </summary>
        private void RestoreLvrVoltageStatus(LvrVoltage currentVoltage)
        {
            ChangeLvrVoltageStatus();
            LvrVm.LvrVoltage = currentVoltage;
        }

        /// <summary>
        /// After the parent refresh, the capacitor is editable only under OSC_Xtl. A switch to
        /// OSC_LIC re-runs the LVR table while keeping the voltage, which can lift the Lvr16 limit
        /// the capacitor imposed. A switch to OSC_Xtl resets the capacitor to Default.
        /// </summary>
        protected override void GetInternalTimerSourceText()
        {
            base.GetInternalTimerSourceText();
            SetBuildInCapStatus();

            if (OscFrequencyVm.LowOsc == OscMode.OSC_LIC)
            {
                RestoreLvrVoltageStatus(LvrVm.LvrVoltage);
            }

            if (OscFrequencyVm.LowOsc == OscMode.OSC_Xtl)
            {
                BuildInCapVm.BuildInCap = ELxtBuildInCap.Default;
            }
        }

        private void SetBuildInCapStatus()
        {
            BuildInCapVm.IsEnable = OscFrequencyVm.LowOsc == OscMode.OSC_Xtl;
        }

        /// <summary>
        /// Does not call the parent version; it repeats that list and adds the trigger-level
        /// control.
        /// </summary>
        protected override void LayoutChange()
        {
            IrCurrentVm.IsEnable = true;
            NoiseFilterVm.IsEnable = true;

            PaPullHighVm.ControlVisibility = Visibility.Visible;
            PbPullHighVm.ControlVisibility = Visibility.Visible;
            StartupTimeVm.LowTimeVisibility = Visibility.Visible;
            ExCkiSyncModeVm.ControlVisibility = Visibility.Visible;
            PowerOnClockVm.ControlVisibility = Visibility.Visible;
            ReadIoSourceVm.ControlVisibility = Visibility.Visible;
            Timer16BitModeVm.ControlVisibility = Visibility.Visible;
            Xtl32SpeedUpVm.ControlVisibility = Visibility.Visible;

            Timer0BorderVisibility = Visibility.Visible;
            TriggerLevelVm.ControlVisibility = Visibility.Visible;
        }

        protected override void Save(string filePath)
        {
            // Set before base.Save so the ROM fill there already holds them.
            _maskRom.InputVoltageHighLevel = TriggerLevelVm.VIH;
            _maskRom.InputVoltageLowLevel = TriggerLevelVm.VIL;

            _maskRom.ELxtBuildInCap = BuildInCapVm.BuildInCap;
            _maskRom.Pwm1Pwm2AtDefaultLocation = PwmLocationVm.PwmAtDefaultLocation;
            // base.Save only fills the ROM here, as it sets IrcFreq from the plain frequency box;
            // IrcFreq and FreqDivider are then taken from the divider box, and the file is
            // written last so it holds them.
            base.Save(string.Empty);

            _maskRom.IrcFreq = OscFrequencyVm.HighIrcFreqWithDividerVm.HighIrcFreq;
            _maskRom.FreqDivider = OscFrequencyVm.HighIrcFreqWithDividerVm.FreqDivider;
            // An empty path leaves the ROM updated in memory without writing a file.
            if (!string.IsNullOrEmpty(filePath))
            {
                MaskOptionWindowManager.CreateConfigureFile(filePath, _maskRom);
            }
        }

        /// <summary>
        /// By default a row shows the sink and sink-drive cells with small sink hidden. Pins that
        /// support IO_SmallIoDriveCurrent swap these, showing small sink instead of sink drive.
        /// </summary>
        protected override void CustomLoadIoModel(IoModel model, NY8MicronPin pin, List<MicronPinFunction> functionList)
        {
            model.SinkVisibility = Visibility.Visible;
            model.SmallSinkVisibility = Visibility.Collapsed;
            model.SinkDriveVisibility = Visibility.Visible;
            if (pin.Supports(MicronPinFunction.IO_SmallIoDriveCurrent))
            {
                model.SmallSinkVisibility = Visibility.Visible;
                model.SinkDriveVisibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Only headers starting with "Small" act, and only when the row shows a small-sink or
        /// sink-drive cell and the sink column is visible. The click toggles Small to Regular, and
        /// any other type, such as Large, to Small. The pin named Pb1Text keeps its type while IR
        /// current is Large.
        /// </summary>
        protected override void CustomCellChanged(IoModel item, object header)
        {
            if (header.ToString().StartsWith("Small"))
            {
                if ((item.SmallSinkVisibility != Visibility.Visible && item.SinkDriveVisibility != Visibility.Visible) || SinkColumnVisibility != Visibility.Visible)
                {
                    return;
                }

                if (IrCurrentVm.IrCurrent != PwmCurrent.Large || item.PinName != Pb1Text)
                {
                    item.SinkType = (item.SinkType == SinkType.Small ? SinkType.Regular : SinkType.Small);
                }
            }
        }

        protected override void ChangeLvrVoltageStatus()
        {
            base.ChangeLvrVoltageStatus();
            // An ERC or CRC high oscillator forces the capacitor off.
            if (OscFrequencyVm.HighOsc == OscMode.OSC_Erc || OscFrequencyVm.HighOsc == OscMode.OSC_Crc)
            {
                BuildInCapVm.BuildInCap = ELxtBuildInCap.Disable;
            }

            OscFrequencyVm.Enable2T = Is2TEnable();
            // When 2T is no longer allowed and is selected, the clock falls back to 4T.
            if (!OscFrequencyVm.Enable2T && OscFrequencyVm.InstructionClock == InstructionClockSelection.Clk2T)
            {
                OscFrequencyVm.InstructionClock = InstructionClockSelection.Clk4T;
            }

            OscFrequencyVm.HighIrcFreqWithDividerVm.FrequencyIsEnable = OscFrequencyVm.HighOsc == OscMode.OSC_LIC;
            OscFrequencyVm.HighIrcFreqWithDividerVm.DividerIsEnable = OscFrequencyVm.HighOsc == OscMode.OSC_LIC;

            // Only OSC_LIC uses the IRC table. An unknown chip id returns early, leaving the LVR
            // options and frequency text as they were.
            if (OscFrequencyVm.HighOsc == OscMode.OSC_LIC)
            {
                Dictionary<IrcFreq, LvrConfig[]> freqTable;
                if (!LvrIrcTableMapping.TryGetValue(_maskRom.Id, out freqTable))
                {
                    return;
                }

                LvrConfig[] lvrConfigs;
                if (!freqTable.TryGetValue(OscFrequencyVm.HighIrcFreqWithDividerVm.HighIrcFreq, out lvrConfigs))
                {
                    // Used when the selected frequency has no table entry: all eleven LVR options
                    // are enabled, except the first when HighIrcFreq is FREQ_16384_HZ with a 2T
                    // clock, and the voltage and default become Lvr12.
                    bool[] tmpChkList = { true, true, true, true, true, true, true, true, true, true, true };
                    if (OscFrequencyVm.HighIrcFreq == IrcFreq.FREQ_16384_HZ &&
                        OscFrequencyVm.InstructionClock == InstructionClockSelection.Clk2T)
                    {
                        tmpChkList[0] = false;
                    }
                    LvrVm.SetLvrEnable(tmpChkList);

                    LvrVm.LvrVoltage = LvrVoltage.Lvr12;
                    LvrVm.DefaultVoltage = LvrVoltage.Lvr12;
                }
                else
                {
                    // Each frequency holds two configs per divider: the 2T config at an even index
                    // and the 4T config right after it. For example, a divider with numeric value
                    // 2 under Clk4T gives index 2 * 2 + 1 = 5.
                    int index = (int)OscFrequencyVm.HighIrcFreqWithDividerVm.FreqDivider * 2 + (OscFrequencyVm.InstructionClock == InstructionClockSelection.Clk4T ? 1 : 0);
                    LvrConfig lvrConfig = lvrConfigs[index];

                    LvrVm.SetLvrEnable(lvrConfig.EnableTable);

                    LvrVm.LvrVoltage = lvrConfig.DefaultLvr;
                    LvrVm.DefaultVoltage = lvrConfig.DefaultLvr;
                    LvrVm.WarningVoltage = lvrConfig.WarningLvr;
                }

                OscFrequencyVm.HighIrcFreqWithDividerVm.HighIRCFrequencyText = GetHighIRCFrequencyText();
            }
        }

        /// <summary>
        /// Uses the same index scheme as ChangeLvrVoltageStatus but takes the divider stored in the
        /// ROM, not the one in the divider box. An unknown chip or frequency returns a VlvrEnd
        /// config with no enable table. Non-LIC modes go to the base.
        /// </summary>
        protected override LvrConfig GetLvrConfig(OscMode mode, IrcFreq freq, InstructionClockSelection instructionClock)
        {
            if (mode == OscMode.OSC_LIC)
            {
                Dictionary<IrcFreq, LvrConfig[]> freqTable;
                if (!LvrIrcTableMapping.TryGetValue(_maskRom.Id, out freqTable))
                {
                    return new LvrConfig(LvrVoltage.VlvrEnd, null, true);
                }

                LvrConfig[] lvrConfigs;
                if (freqTable.TryGetValue(freq, out lvrConfigs))
                {
                    int index = (int)_maskRom.FreqDivider * 2 + (instructionClock == InstructionClockSelection.Clk4T ? 1 : 0);
                    return lvrConfigs[index];
                }

                return new LvrConfig(LvrVoltage.VlvrEnd, null, true);
            }

            return base.GetLvrConfig(mode, freq, instructionClock);
        }

        /// <summary>
        /// Divides a fixed figure for each frequency by the divider. For example, FREQ_90112_HZ
        /// gives 16 and FREQ_DIVIDE_4 gives 4, so the text is "= 4 MHz". Results below 1 are scaled
        /// to KHz: 13.6 / 16 = 0.85 becomes "= 850 KHz". An unlisted divider or frequency gives an
        /// empty string.
        /// </summary>
        private string GetHighIRCFrequencyText()
        {
            int divider = 0;
            double f = 0;

            switch (OscFrequencyVm.HighIrcFreqWithDividerVm.FreqDivider)
            {
                case FrequencyDivider.FREQ_DIVIDE_1:
                    divider = 1;
                    break;
                case FrequencyDivider.FREQ_DIVIDE_2:
                    divider = 2;
                    break;
                case FrequencyDivider.FREQ_DIVIDE_4:
                    divider = 4;
                    break;
                case FrequencyDivider.FREQ_DIVIDE_8:
                    divider = 8;
                    break;
                case FrequencyDivider.FREQ_DIVIDE_16:
                    divider = 16;
                    break;
                default:
                    return string.Empty;
            }

            switch (OscFrequencyVm.HighIrcFreqWithDividerVm.HighIrcFreq)
            {
                case IrcFreq.FREQ_79360_HZ:
                    f = 13.6;
                    break;
                case IrcFreq.FREQ_82944_HZ:
                    f = 14.4;
                    break;
                case IrcFreq.FREQ_90112_HZ:
                    f = 16;
                    break;
                case IrcFreq.FREQ_102912_HZ:
                    f = 19.2;
                    break;
                case IrcFreq.FREQ_133120_HZ:
                    f = 20.8;
                    break;
                default:
                    return string.Empty;
            }

            double hz = f / divider;
            var unit = "MHz";
            if (hz < 1)
            {
                hz *= 1000;
                unit = "KHz";
            }

            return string.Format("= {0} {1}", hz, unit);
        }

        /// <summary>
        /// 2T is refused for OSC_LIC at FREQ_133120_HZ or FREQ_102912_HZ with divide-by-1, and for
        /// OSC_Crc with a FREQ_131072_HZ crystal. Every other case allows it.
        /// </summary>
        private bool Is2TEnable()
        {
            if (OscFrequencyVm.HighOsc == OscMode.OSC_LIC)
            {
                if (OscFrequencyVm.HighIrcFreqWithDividerVm.HighIrcFreq == IrcFreq.FREQ_133120_HZ &&
                    OscFrequencyVm.HighIrcFreqWithDividerVm.FreqDivider == FrequencyDivider.FREQ_DIVIDE_1)
                {
                    return false;
                }

                if (OscFrequencyVm.HighIrcFreqWithDividerVm.HighIrcFreq == IrcFreq.FREQ_102912_HZ &&
                    OscFrequencyVm.HighIrcFreqWithDividerVm.FreqDivider == FrequencyDivider.FREQ_DIVIDE_1)
                {
                    return false;
                }
            }
            else if (OscFrequencyVm.HighOsc == OscMode.OSC_Crc && OscFrequencyVm.HighCrystal == IrcFreq.FREQ_131072_HZ)
            {
                return false;
            }

            return true;
        }

        private const string PcPullHighStrengthText = "PC Pull-High Resistor";

        private Visibility _engineerControlVisibility;

        private readonly InputVoltageLevelOptionViewModel _triggerLevelVm = new InputVoltageLevelOptionViewModel();

        private readonly BuildInCapViewModel _buildInCapVm = new BuildInCapViewModel();

        private readonly PwmLocationOptionViewModel _pwmLocationVm = new PwmLocationOptionViewModel();
    }
}
