/*
 * Edits one mask ROM's hardware options on top of HwOptionNy8ViewModelBase. It adds an EX_CKI
 * sync-mode lock that follows the Timer0 source, trigger-level and startup-clock panels, and two
 * PWM output-location choices. Each PWM choice is a two-option selection derived from pin
 * PwmOutput flags when the IO group is built, and written back to pin pairs after the base saves
 * the IO group. One sink type is shared by every IO row, and Save persists it from the first row.
 * The compatible IC body is cleared on save unless the tool is NY8A051FF.
 */
using System.Collections.Generic;
using Quaneno.Chips.Gui.MaskOptionWindows.Common.ViewModel;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel.UserControls;
using Quaneno.Chips.Gui.Microns;
using Quaneno.Core;
using Quaneno.Tools;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.Model;
using static Quaneno.Chips.Gui.MaskOptionWindows.Common.ConvertUtility;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel
{
    public class HwOptionNy8A051HViewModel : HwOptionNy8ViewModelBase
    {
        private System.Windows.Visibility _timer0BorderVisibility;
        private System.Windows.Visibility _timer0SourceVisibility;
        private const string ExCkiHeader = "EX__CKI to Inst. Clock";
        /// <summary>
        /// Header and pin-name pairs for the PWM location choices. Only the second pin name of each
        /// pair is compared in CreateIoModelGroup.
        /// </summary>
        private const string Pwm2LocationHeader = "PWM2 Output Pin";
        private const string Pwm2Pin1 = "PB.4";
        private const string Pwm2Pin2 = "PB.1";
        private const string Pwm3LocationHeader = "PWM3 Output Pin";
        private const string Pwm3Pin1 = "PB.5";
        private const string Pwm3Pin2 = "PB.0";
        private const string CompatibleHeader = "NY8A051F Compatible";
        private const string VihVoltageCMOSText = "0.8VDD";
        private const string VihVoltageTTLText = "0.6VDD";

        private readonly ExCkiSyncModeViewModel _exCkiSyncModeVm = new ExCkiSyncModeViewModel();
        private readonly PowerOnClockViewModel _startupClockVm = new PowerOnClockViewModel();
        private readonly ReadIoSourceViewModel _readOutputDataVm = new ReadIoSourceViewModel();
        private readonly InputVoltageLevelOptionViewModel _triggerLevelVm = new InputVoltageLevelOptionViewModel();
        /// <summary>
        /// OptionOne and OptionTwo map to P1 pin 4 and P1 pin 1 in SaveIoModelGroup. The PWM3
        /// selector maps to P1 pins 5 and 0.
        /// </summary>
        private readonly CustomTwoOptionViewModel _pwm2LocationVm = new CustomTwoOptionViewModel();

        private readonly CustomTwoOptionViewModel _pwm3LocationVm = new CustomTwoOptionViewModel();
        private readonly EnableDisableViewModel _nY8A051FCompatibleVm = new EnableDisableViewModel();

        public ExCkiSyncModeViewModel ExCkiSyncModeVm => _exCkiSyncModeVm;
        public PowerOnClockViewModel StartupClockVm => _startupClockVm;
        public ReadIoSourceViewModel ReadOutputDataVm => _readOutputDataVm;

        public InputVoltageLevelOptionViewModel TriggerLevelVm => _triggerLevelVm;

        public CustomTwoOptionViewModel Pwm2LocationVm => _pwm2LocationVm;
        public CustomTwoOptionViewModel Pwm3LocationVm => _pwm3LocationVm;
        public EnableDisableViewModel NY8A051FCompatibleVm => _nY8A051FCompatibleVm;

        public System.Windows.Visibility Timer0BorderVisibility
        {
            get => _timer0BorderVisibility;
            set
            {
                if (_timer0BorderVisibility == value) return;
                _timer0BorderVisibility = value;
                RaisePropertyChanged();
            }
        }
        
        public System.Windows.Visibility Timer0SourceVisibility
        {
            get => _timer0SourceVisibility;
            set
            {
                if (_timer0SourceVisibility == value) return;
                _timer0SourceVisibility = value;
                RaisePropertyChanged();
            }
        }

        public HwOptionNy8A051HViewModel(IMicronMaskRom maskRom, MaskOptionWindowConfig config, bool isEngineerMode = false, bool isQuanenoEngineerMode = false) : base(maskRom, config, isEngineerMode, isQuanenoEngineerMode)
        {
        }

        /// <summary>
        /// The sync mode's lock follows the loaded Timer0 source, and the callback keeps it in
        /// step with later source changes.
        /// </summary>
        protected override void Load(string filePath)
        {
            base.Load(filePath);
            SetExCkiSyncModeStatus();
            Timer0SourceVm.Timer0SourceChangedAction = SetExCkiSyncModeStatus;
        }

        /// <summary>
        /// Shows the extra option panels and the Timer0 border. Unlike Load, it does not touch
        /// enable states.
        /// </summary>
        protected override void LayoutChange()
        {
            StartupTimeVm.LowTimeVisibility = System.Windows.Visibility.Visible;
            ExCkiSyncModeVm.ControlVisibility = System.Windows.Visibility.Visible;
            StartupClockVm.ControlVisibility = System.Windows.Visibility.Visible;
            ReadOutputDataVm.ControlVisibility = System.Windows.Visibility.Visible;
            TriggerLevelVm.ControlVisibility = System.Windows.Visibility.Visible;
            TriggerLevelVm.SchmitVisibility = System.Windows.Visibility.Visible;
            Timer0BorderVisibility = System.Windows.Visibility.Visible;
        }

        protected override void Save(string filePath)
        {
            _maskRom.ExCkiSyncMode = ExCkiSyncModeVm.ExCkiSyncMode;
            _maskRom.Schmit = TriggerLevelVm.Schmit;
            _maskRom.InputVoltageHighLevel = TriggerLevelVm.VIH;
            _maskRom.InputVoltageLowLevel = TriggerLevelVm.VIL;
            _maskRom.PowerOnClock = StartupClockVm.PowerOnClock;
            _maskRom.ReadIoSource = ReadOutputDataVm.ReadIoSource;
            // Every change in CustomCellChanged is copied to all rows, so entry 0 carries the
            // shared sink type. Small gives Small, and anything else gives Standard.
            _maskRom.SinkDriveCurrent = IoModelGroup[0].SinkType == SinkType.Small
                ? SinkDriveCurrentType.Small
                : SinkDriveCurrentType.Standard;

            // For any other tool id the compatible body is reset to MaskRomId.None; for NY8A051FF
            // the existing value is kept.
            if (_toolId != ToolId.NY8A051FF)
            {
                _maskRom.CompatibleIcBody = MaskRomId.None;
            }
            base.Save(filePath);
        }

        /// <summary>
        /// After the base builds the rows, non-NY8 pins are skipped. The PWM options are set from
        /// the second candidate pin only: DEnable there selects OptionTwo, and any other value
        /// selects OptionOne. If no pin name matches, the option keeps its current value.
        /// </summary>
        protected override void CreateIoModelGroup(NY8MaskRom maskRom)
        {
            base.CreateIoModelGroup(maskRom);
            foreach (MicronPin micronPin in maskRom.Pins)
            {
                if (!(micronPin is NY8MicronPin pin))
                    continue;
                // The name is built as the port string, a dot and the pin number, then compared
                // with the Pwm2Pin2 and Pwm3Pin2 constants.
                string pinNameText = $"{pin.Port.GetPortString()}.{pin.Feet}";

                if (pinNameText == Pwm3Pin2)
                {
                    Pwm3LocationVm.Option = pin.PwmOutput == OptionSwitch.DEnable
                        ? OptionSelect.OptionTwo
                        : OptionSelect.OptionOne;
                }

                if (pinNameText == Pwm2Pin2)
                {
                    Pwm2LocationVm.Option = pin.PwmOutput == OptionSwitch.DEnable
                        ? OptionSelect.OptionTwo
                        : OptionSelect.OptionOne;
                }
            }
        }

        /// <summary>
        /// Runs after the base save, so these PwmOutput assignments are the last ones written. Each
        /// selector enables exactly one pin of its pair, for example Pwm2 OptionTwo sets P1 pin 1
        /// to DEnable and P1 pin 4 to DDisable.
        /// </summary>
        protected override void SaveIoModelGroup()
        {
            base.SaveIoModelGroup();
            foreach (MicronPin micronPin in _maskRom.Pins)
            {
                if (!(micronPin is NY8MicronPin pin))
                    continue;
                if (pin.Port == MicronPort.P1 && pin.Feet == 4)
                {
                    pin.PwmOutput = Pwm2LocationVm.Option == OptionSelect.OptionOne
                        ? OptionSwitch.DEnable
                        : OptionSwitch.DDisable;
                }

                if (pin.Port == MicronPort.P1 && pin.Feet == 1)
                {
                    pin.PwmOutput = Pwm2LocationVm.Option == OptionSelect.OptionTwo
                        ? OptionSwitch.DEnable
                        : OptionSwitch.DDisable;
                }

                if (pin.Port == MicronPort.P1 && pin.Feet == 5)
                {
                    pin.PwmOutput = Pwm3LocationVm.Option == OptionSelect.OptionOne
                        ? OptionSwitch.DEnable
                        : OptionSwitch.DDisable;
                }

                if (pin.Port == MicronPort.P1 && pin.Feet == 0)
                {
                    pin.PwmOutput = Pwm3LocationVm.Option == OptionSelect.OptionTwo
                        ? OptionSwitch.DEnable
                        : OptionSwitch.DDisable;
                }
            }
        }

        /// <summary>
        /// Every row starts with the sink-drive column shown and the sink column hidden. Pins that
        /// support MicronPinFunction.E8 swap the two.
        /// </summary>
        protected override void CustomLoadIoModel(IoModel model, NY8MicronPin pin, List<MicronPinFunction> functionList)
        {
            model.SinkVisibility = System.Windows.Visibility.Collapsed;
            model.SinkDriveVisibility = System.Windows.Visibility.Visible;
            if (pin.Supports(MicronPinFunction.E8))
            {
                model.SinkVisibility = System.Windows.Visibility.Visible;
                model.SinkDriveVisibility = System.Windows.Visibility.Collapsed;
            }
        }

        /// <summary>
        /// The low-frequency text of the startup clock is refreshed before the base handles the
        /// timer source text.
        /// </summary>
        protected override void GetInternalTimerSourceText()
        {
            StartupClockVm.LowFreqText = GetLowFrequencyString(OscFrequencyVm.LowOsc);
            base.GetInternalTimerSourceText();
        }

        /// <summary>
        /// The startup clock's high-frequency text is updated before the base LVR handling.
        /// </summary>
        protected override void ChangeLvrVoltageStatus()
        {
            StartupClockVm.HighFreqText = GetHighFrequencyString(OscFrequencyVm.HighOsc);
            base.ChangeLvrVoltageStatus();
        }

        /// <summary>
        /// Unlocked only for the ExCKI Timer0 source. Otherwise the sync mode is forced to DEnable,
        /// which Save then stores.
        /// </summary>
        private void SetExCkiSyncModeStatus()
        {
            ExCkiSyncModeVm.IsEnable = Timer0SourceVm.Timer0Source == TimerSource.ExCKI;
            if (!ExCkiSyncModeVm.IsEnable)
            {
                ExCkiSyncModeVm.ExCkiSyncMode = OptionSwitch.DEnable;
            }
        }

        /// <summary>
        /// Toggles the clicked row's sink type when its header starts with "Small" and the row
        /// shows either sink column. The new value is copied to every row, for example Standard
        /// becomes Small on all rows.
        /// </summary>
        protected override void CustomCellChanged(IoModel item, object header)
        {
            if (header.ToString().StartsWith("Small"))
            {
                if (item.SinkVisibility != System.Windows.Visibility.Visible && item.SinkDriveVisibility != System.Windows.Visibility.Visible)
                    return;
                item.SinkType = item.SinkType == SinkType.Small ? SinkType.Standard : SinkType.Small;
                foreach (IoModel ioModel in IoModelGroup)
                {
                    ioModel.SinkType = item.SinkType;
                }
            }
        }
    }
}
