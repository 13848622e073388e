/*
 * Presents and edits one mask ROM's hardware options through a set of child option view models
 * layered on HwOptionNy8ViewModelBase. Load lets the base load run, copies mask ROM fields into
 * the child view models, sets the LVR grid shape and gives rows PB.3–PB.5 one shared sink type;
 * Save copies those values back before the base save. Per-pin hooks route P1 pins 0–2 to three
 * output-current controls and show sink or sink-drive columns on P1 pins 3–5. When the low
 * oscillator changes, the 32K crystal controls are enabled or disabled. A Timer0 source callback
 * locks or unlocks the EX_CKI sync mode.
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
    public class HwOptionNy8A051GViewModel : HwOptionNy8ViewModelBase
    {
        private System.Windows.Visibility _timer0BorderVisibility;
        private System.Windows.Visibility _timer0SourceVisibility;
        /// <summary>
        /// Header text given to ExCkiSyncModeVm during Load.
        /// </summary>
        private const string ExCkiHeader = "EX__CKI to Inst. Clock";
        /// <summary>
        /// Each PB header is assigned to the matching output-current control when CustomLoadIoModel
        /// meets P1 pin 0, 1 or 2.
        /// </summary>
        private const string PB0OutputCurrentHeader = "PB.0 ";
        private const string PB1OutputCurrentHeader = "PB.1 ";
        private const string PB2OutputCurrentHeader = "PB.2 ";

        private readonly ExCkiSyncModeViewModel _exCkiSyncModeVm = new ExCkiSyncModeViewModel();
        private readonly PowerOnClockViewModel _startupClockVm = new PowerOnClockViewModel();
        private readonly ReadIoSourceViewModel _readOutputDataVm = new ReadIoSourceViewModel();
        private readonly InputVoltageLevelOptionViewModel _triggerLevelVm = new InputVoltageLevelOptionViewModel();
        private readonly LXtalCurrentEnhanceViewModel _lXtalCurrentEnhanceVm = new LXtalCurrentEnhanceViewModel();
        private readonly BuildInCapViewModel _buildInCapVm = new BuildInCapViewModel();
        /// <summary>
        /// Exposed as BackupVm, but it holds the Xtl32KSpeedUp value that Load reads and Save
        /// writes.
        /// </summary>
        private readonly Xtl32SpeedUpViewModel _backupVm = new Xtl32SpeedUpViewModel();
        /// <summary>
        /// The three output-current view models are shared per pin, not per row: CustomLoadIoModel
        /// fills them and CustomSaveIoModel reads them back.
        /// </summary>
        private readonly OutputCurrentOptionViewModel _pB0OutputCurrentVm = new OutputCurrentOptionViewModel();
        private readonly OutputCurrentOptionViewModel _pB1OutputCurrentVm = new OutputCurrentOptionViewModel();
        private readonly OutputCurrentOptionViewModel _pB2OutputCurrentVm = new OutputCurrentOptionViewModel();

        public ExCkiSyncModeViewModel ExCkiSyncModeVm => _exCkiSyncModeVm;
        public PowerOnClockViewModel StartupClockVm => _startupClockVm;

        public ReadIoSourceViewModel ReadOutputDataVm => _readOutputDataVm;

        public InputVoltageLevelOptionViewModel TriggerLevelVm => _triggerLevelVm;

        public LXtalCurrentEnhanceViewModel LXtalCurrentEnhanceVm => _lXtalCurrentEnhanceVm;

        public BuildInCapViewModel BuildInCapVm => _buildInCapVm;

        public Xtl32SpeedUpViewModel BackupVm => _backupVm;

        public OutputCurrentOptionViewModel PB0OutputCurrentVm => _pB0OutputCurrentVm;

        public OutputCurrentOptionViewModel PB1OutputCurrentVm => _pB1OutputCurrentVm;

        public OutputCurrentOptionViewModel PB2OutputCurrentVm => _pB2OutputCurrentVm;

        /// <summary>
        /// Set to Visible by LayoutChange; the equality guard means PropertyChanged fires only on a
        /// real change.
        /// </summary>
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

        public HwOptionNy8A051GViewModel(IMicronMaskRom maskRom, MaskOptionWindowConfig config, bool isEngineerMode = false, bool isQuanenoEngineerMode = false) : base(maskRom, config, isEngineerMode, isQuanenoEngineerMode)
        {
        }

        protected override void Load(string filePath)
        {
            // The mask ROM reference is captured before base.Load runs, and all reads below go
            // through this captured reference.
            var maskRom = _maskRom;
            base.Load(filePath);
            SetExCkiSyncModeStatus();
            Timer0SourceVm.Timer0SourceChangedAction = SetExCkiSyncModeStatus;

            // Shape of the LVR option grid (5 columns, 2 rows), with the always-on cell at column
            // 0, row 1.
            LvrVm.LvrColumnNum = 5;
            LvrVm.LvrRowNum = 2;
            LvrVm.AlwaysOnColumn = 0;
            LvrVm.AlwaysOnRow = 1;
            LvrVm.HaltModeOptionVisibility = System.Windows.Visibility.Visible;

            ExCkiSyncModeVm.ExCkiSyncMode = maskRom.ExCkiSyncMode;
            ExCkiSyncModeVm.ExCkiHeader = ExCkiHeader;
            StartupClockVm.PowerOnClock = maskRom.PowerOnClock;
            StartupClockVm.HighFreqText = GetHighFrequencyString(maskRom.HighOsc);
            StartupClockVm.LowFreqText = GetLowFrequencyString(maskRom.LowOsc);
            ReadOutputDataVm.ReadIoSource = maskRom.ReadIoSource;
            TriggerLevelVm.Schmit = maskRom.Schmit;
            TriggerLevelVm.VIH = maskRom.InputVoltageHighLevel;
            TriggerLevelVm.VIL = maskRom.InputVoltageLowLevel;
            TriggerLevelVm.MarginSchmit = new System.Windows.Thickness(5);
            TriggerLevelVm.MarginVIH = new System.Windows.Thickness(0, 5, 5, 5);
            TriggerLevelVm.MarginVIL = new System.Windows.Thickness(0, 5, 5, 5);
            LXtalCurrentEnhanceVm.LXtalCurrentEnhance = maskRom.LXtalCurrentEnhance;
            BuildInCapVm.BuildInCap = maskRom.ELxtBuildInCap;
            BackupVm.ControlVisibility = System.Windows.Visibility.Visible;
            BackupVm.Xtl32SpeedUp = maskRom.Xtl32KSpeedUp;
            // Only SinkDriveCurrentType.Small maps to SinkType.Small; every other value maps to
            // Standard. The result goes to rows PB.3, PB.4 and PB.5, matched by pin name.
            var sinkType = maskRom.SinkDriveCurrent == SinkDriveCurrentType.Small ? SinkType.Small : SinkType.Standard;
            foreach (IoModel ioModel in IoModelGroup)
            {
                if (ioModel.PinName == "PB.3" || ioModel.PinName == "PB.4" || ioModel.PinName == "PB.5")
                {
                    ioModel.SinkType = sinkType;
                }
            }

            // Runs after all values are loaded, so the visibility and enable flags set there are
            // final.
            LayoutChange();
        }


        /// <summary>
        /// Turns off the IR current and noise filter controls and shows this view model's extra
        /// option panels.
        /// </summary>
        protected override void LayoutChange()
        {
            IrCurrentVm.IsEnable = false;
            NoiseFilterVm.IsEnable = false;
            StartupTimeVm.LowTimeVisibility = System.Windows.Visibility.Visible;
            ExCkiSyncModeVm.ControlVisibility = System.Windows.Visibility.Visible;
            StartupClockVm.ControlVisibility = System.Windows.Visibility.Visible;
            ReadOutputDataVm.ControlVisibility = System.Windows.Visibility.Visible;
            Timer0BorderVisibility = System.Windows.Visibility.Visible;
            TriggerLevelVm.ControlVisibility = System.Windows.Visibility.Visible;
            TriggerLevelVm.SchmitVisibility = System.Windows.Visibility.Visible;
        }

        /// <summary>
        /// Child view model values are written into _maskRom before base.Save runs, so the base
        /// save sees the edited values.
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
            // The sink drive current comes only from the IoModelGroup entry at index 3. Small
            // gives Small, and anything else gives Standard.
            _maskRom.SinkDriveCurrent = IoModelGroup[3].SinkType == SinkType.Small
                ? SinkDriveCurrentType.Small
                : SinkDriveCurrentType.Standard;
            base.Save(filePath);
        }

        /// <summary>
        /// SinkVisibility is collapsed first and shown again only for P1 pin 3. SinkDriveVisibility
        /// is only ever set to Visible here (P1 pins 4 and 5), so other rows keep whatever the base
        /// set.
        /// </summary>
        protected override void CustomLoadIoModel(IoModel model, NY8MicronPin pin, List<MicronPinFunction> functionList)
        {
            model.SinkVisibility = System.Windows.Visibility.Collapsed;
            if (pin.Port == MicronPort.P1 && pin.Feet == 0)
            {
                PB0OutputCurrentVm.HeaderText = PB0OutputCurrentHeader;
                PB0OutputCurrentVm.OutputCurrent = pin.OutputCurrent;
                PB0OutputCurrentVm.ControlVisibility = System.Windows.Visibility.Visible;
            }
            else if (pin.Port == MicronPort.P1 && pin.Feet == 1)
            {
                PB1OutputCurrentVm.HeaderText = PB1OutputCurrentHeader;
                PB1OutputCurrentVm.OutputCurrent = pin.OutputCurrent;
                PB1OutputCurrentVm.ControlVisibility = System.Windows.Visibility.Visible;
            }
            else if (pin.Port == MicronPort.P1 && pin.Feet == 2)
            {
                PB2OutputCurrentVm.HeaderText = PB2OutputCurrentHeader;
                PB2OutputCurrentVm.OutputCurrent = pin.OutputCurrent;
                PB2OutputCurrentVm.ControlVisibility = System.Windows.Visibility.Visible;
            }
            else if (pin.Port == MicronPort.P1 && pin.Feet == 3)
            {
                model.SinkVisibility = System.Windows.Visibility.Visible;
            }
            else if (pin.Port == MicronPort.P1 && (pin.Feet == 4 || pin.Feet == 5))
            {
                model.SinkDriveVisibility = System.Windows.Visibility.Visible;
            }
        }

        /// <summary>
        /// Mirrors CustomLoadIoModel: only P1 pins 0–2 get their OutputCurrent written back from
        /// the shared controls; every other pin is left unchanged.
        /// </summary>
        protected override void CustomSaveIoModel(IoModel model, NY8MicronPin pin)
        {
            if (pin.Port == MicronPort.P1 && pin.Feet == 0)
            {
                pin.OutputCurrent = PB0OutputCurrentVm.OutputCurrent;
            }
            else if (pin.Port == MicronPort.P1 && pin.Feet == 1)
            {
                pin.OutputCurrent = PB1OutputCurrentVm.OutputCurrent;
            }
            else if (pin.Port == MicronPort.P1 && pin.Feet == 2)
            {
                pin.OutputCurrent = PB2OutputCurrentVm.OutputCurrent;
            }
        }

        /// <summary>
        /// A header starting with "Small" toggles the clicked row's sink type, but only on a row
        /// that shows a sink or sink-drive column. The new value is then copied to PB.3–PB.5, for
        /// example clicking Small on a Standard PB.4 makes PB.3, PB.4 and PB.5 all Small.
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
                    if (ioModel.PinName == "PB.3" || ioModel.PinName == "PB.4" || ioModel.PinName == "PB.5")
                    {
                        ioModel.SinkType = item.SinkType;
                    }
                }
            }
        }

        /// <summary>
        /// The low-frequency text is refreshed before the base runs. Afterwards the three 32K
        /// crystal controls are re-evaluated against the current low oscillator.
        /// </summary>
        protected override void GetInternalTimerSourceText()
        {
            StartupClockVm.LowFreqText = GetLowFrequencyString(OscFrequencyVm.LowOsc);
            base.GetInternalTimerSourceText();
            SetBackUpControlStatus();
            SetEnhanceCurrentStatus();
            SetBuildInCapStatus();
            if (OscFrequencyVm.LowOsc == OscMode.LvrOsc8Or335K)
            {
                // The argument is read before the call, so the LVR voltage selected before
                // ChangeLvrVoltageStatus runs is put back afterwards.
                RestoreLvrVoltageStatus(LvrVm.LvrVoltage);
            }
        }

        protected override void ChangeLvrVoltageStatus()
        {
            // The startup clock's high-frequency text tracks the oscillator selection before the
            // base LVR handling runs.
            StartupClockVm.HighFreqText = GetHighFrequencyString(OscFrequencyVm.HighOsc);
            base.ChangeLvrVoltageStatus();
        }

        /// <summary>
        /// Enabled only when the low oscillator is Xtal32K. Otherwise the speed-up is forced to
        /// DDisable, so Save stores DDisable.
        /// </summary>
        private void SetBackUpControlStatus()
        {
            BackupVm.IsEnable = OscFrequencyVm.LowOsc == OscMode.Xtal32K;
            if (!BackupVm.IsEnable)
            {
                BackupVm.Xtl32SpeedUp = OptionSwitch.DDisable;
            }
        }

        /// <summary>
        /// Same rule as the speed-up control: when the low oscillator is not Xtal32K, the value is
        /// reset to LowEnhance.
        /// </summary>
        private void SetEnhanceCurrentStatus()
        {
            LXtalCurrentEnhanceVm.IsEnable = OscFrequencyVm.LowOsc == OscMode.Xtal32K;
            if (!LXtalCurrentEnhanceVm.IsEnable)
            {
                LXtalCurrentEnhanceVm.LXtalCurrentEnhance = LXtalCurrentEnhance.LowEnhance;
            }
        }
        
        /// <summary>
        /// Only the enable flag changes here. The build-in cap value is kept while disabled, and
        /// Save stores it as it is.
        /// </summary>
        private void SetBuildInCapStatus()
        {
            BuildInCapVm.IsEnable = OscFrequencyVm.LowOsc == OscMode.Xtal32K;
        }

        /// <summary>
        /// Unlocked only when Timer0 is clocked from ExCKI. Any other source forces the sync mode
        /// to DEnable.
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
        /// ChangeLvrVoltageStatus may alter LvrVm.LvrVoltage, so the caller's value is reassigned
        /// after it returns.
        /// </summary>
        private void RestoreLvrVoltageStatus(LvrVoltage currentVoltage)
        {
            ChangeLvrVoltageStatus();
            LvrVm.LvrVoltage = currentVoltage;
        }
    }
}
