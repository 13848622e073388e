/*
 * Edits the mask options of the AE51D chip family. It owns five sub-view models: the EX_CKI sync
 * mode, the power-on clock, the read-IO source, the input trigger levels and the EEPROM write
 * mode. Load fills them from the mask ROM after the base load, and Save copies them back before
 * the base save. Overrides of the oscillator and LVR hooks keep the power-on clock frequency
 * labels current. The EX_CKI sync mode is enabled only while Timer0 uses the external clock input.
 */
using System.Collections.Generic;
using System.Windows;
using Quaneno.Chips.Gui.MaskOptionWindows.Common;
using Quaneno.Chips.Gui.MaskOptionWindows.Common.ViewModel;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.Model;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel.UserControls;
using Quaneno.Chips.Gui.Microns;
using Quaneno.Core;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel
{
    public class HwOptionNy8AE51DViewModel : HwOptionNy8ViewModelBase
    {
        private const string ExCkiHeader = "EX__CKI to Inst. Clock";

        private readonly ExCkiSyncModeViewModel _exCkiSyncModeVm = new ExCkiSyncModeViewModel();

        private readonly PowerOnClockViewModel _startupClockVm = new PowerOnClockViewModel();

        private readonly ReadIoSourceViewModel _readOutputDataVm = new ReadIoSourceViewModel();

        private readonly InputVoltageLevelOptionViewModel _triggerLevelVm = new InputVoltageLevelOptionViewModel();

        private readonly CustomTwoOptionViewModel _eePROMWriteModeVm = new CustomTwoOptionViewModel();

        private Visibility _timer0BorderVisibility;

        private Visibility _timer0SourceVisibility;

        private Visibility _oscClamperVisibility;

        public ExCkiSyncModeViewModel ExCkiSyncModeVm
        {
            get { return _exCkiSyncModeVm; }
        }

        public PowerOnClockViewModel StartupClockVm
        {
            get { return _startupClockVm; }
        }

        public ReadIoSourceViewModel ReadOutputDataVm
        {
            get { return _readOutputDataVm; }
        }

        public InputVoltageLevelOptionViewModel TriggerLevelVm
        {
            get { return _triggerLevelVm; }
        }

        public CustomTwoOptionViewModel EEPROMWriteModeVm
        {
            get { return _eePROMWriteModeVm; }
        }

        /// <summary>
        /// This and the other visibility setters notify bindings only when the value actually
        /// changes.
        /// </summary>
        public Visibility Timer0BorderVisibility
        {
            get { return _timer0BorderVisibility; }
            set
            {
                if (_timer0BorderVisibility == value)
                {
                    return;
                }
                _timer0BorderVisibility = value;
                RaisePropertyChanged("Timer0BorderVisibility");
            }
        }

        public Visibility Timer0SourceVisibility
        {
            get { return _timer0SourceVisibility; }
            set
            {
                if (_timer0SourceVisibility == value)
                {
                    return;
                }
                _timer0SourceVisibility = value;
                RaisePropertyChanged("Timer0SourceVisibility");
            }
        }

        public Visibility OscClamperVisibility
        {
            get { return _oscClamperVisibility; }
            set
            {
                if (_oscClamperVisibility == value)
                {
                    return;
                }
                _oscClamperVisibility = value;
                RaisePropertyChanged("OscClamperVisibility");
            }
        }

        public HwOptionNy8AE51DViewModel(IMicronMaskRom maskRom, MaskOptionWindowConfig config, bool isEngineerMode = false, bool isQuanenoEngineerMode = false)
            : base(maskRom, config, isEngineerMode, isQuanenoEngineerMode)
        {
        }

        protected override void Load(string filePath)
        {
            var maskRom = (NY8MaskRom)_maskRom;
            base.Load(filePath);

            // The status is set once here and then hooked to Timer0 source changes so that it is
            // re-evaluated whenever the source changes.
            SetExCkiSyncModeStatus();

            Timer0SourceVm.Timer0SourceChangedAction = SetExCkiSyncModeStatus;
            // Lays out the LVR options as 5 columns by 2 rows, with the always-on option at column
            // 0, row 1.
            LvrVm.LvrColumnNum = 5;
            LvrVm.LvrRowNum = 2;
            LvrVm.AlwaysOnColumn = 0;
            LvrVm.AlwaysOnRow = 1;
            LvrVm.HaltModeOptionVisibility = Visibility.Visible;

            // Applied after the status check, so the saved sync mode is shown even when the
            // control is disabled; the forced Enable only takes effect on a later Timer0 source
            // change.
            ExCkiSyncModeVm.ExCkiSyncMode = maskRom.ExCkiSyncMode;
            ExCkiSyncModeVm.ExCkiHeader = ExCkiHeader;

            StartupClockVm.PowerOnClock = maskRom.PowerOnClock;
            StartupClockVm.HighFreqText = GetHighFrequencyString(maskRom.HighOsc);
            StartupClockVm.LowFreqText = GetLowFrequencyString(maskRom.LowOsc);

            ReadOutputDataVm.ReadIoSource = maskRom.ReadIoSource;

            TriggerLevelVm.Schmit = maskRom.Schmit;
            TriggerLevelVm.VIH = maskRom.InputVoltageHighLevel;
            TriggerLevelVm.VIL = maskRom.InputVoltageLowLevel;
            TriggerLevelVm.MarginSchmit = new Thickness(5);
            TriggerLevelVm.MarginVIH = new Thickness(0, 5, 5, 5);
            TriggerLevelVm.MarginVIL = new Thickness(0, 5, 5, 5);
            TriggerLevelVm.SchmitVisibility = Visibility.Visible;

            EEPROMWriteModeVm.ControlVisibility = Visibility.Visible;
            EEPROMWriteModeVm.HeaderText = "EEPROM Write Mode";
            EEPROMWriteModeVm.OptionOneText = "One Byte";
            EEPROMWriteModeVm.OptionTwoText = "Continuous Write";
            EEPROMWriteModeVm.DefaultOption = OptionSelect.OptionOne;
            // Only Continuous loads as the second option, so any other stored mode is shown as one
            // byte and saved back as OneByte.
            EEPROMWriteModeVm.Option = maskRom.EEPROMWriteMode == EEPROMWriteMode.Continuous
                ? OptionSelect.OptionTwo
                : OptionSelect.OptionOne;

            LayoutChange();
        }

        protected override void LayoutChange()
        {
            // The IR current option is always disabled here, and the noise filter is enabled only
            // for the NY8A051D1.
            IrCurrentVm.IsEnable = false;
            NoiseFilterVm.IsEnable = _maskRom.Id == MaskRomId.NY8A051D1;
            StartupTimeVm.LowestTimeTitle = "300 us";
            StartupTimeVm.LowTimeVisibility = Visibility.Visible;

            ExCkiSyncModeVm.ControlVisibility = Visibility.Visible;
            StartupClockVm.ControlVisibility = Visibility.Visible;
            ReadOutputDataVm.ControlVisibility = Visibility.Visible;
            Timer0BorderVisibility = Visibility.Visible;
            TriggerLevelVm.ControlVisibility = Visibility.Visible;
        }

        protected override void Save(string filePath)
        {
            _maskRom.ExCkiSyncMode = ExCkiSyncModeVm.ExCkiSyncMode;
            _maskRom.Schmit = TriggerLevelVm.Schmit;
            _maskRom.InputVoltageHighLevel = TriggerLevelVm.VIH;
            _maskRom.InputVoltageLowLevel = TriggerLevelVm.VIL;
            _maskRom.PowerOnClock = StartupClockVm.PowerOnClock;
            _maskRom.ReadIoSource = ReadOutputDataVm.ReadIoSource;
            _maskRom.EEPROMWriteMode = EEPROMWriteModeVm.Option == OptionSelect.OptionTwo
                ? EEPROMWriteMode.Continuous
                : EEPROMWriteMode.OneByte;
            base.Save(filePath);
        }

        protected override void CustomLoadIoModel(IoModel model, NY8MicronPin pin, List<MicronPinFunction> functionList)
        {
            // Every pin shows the sink-drive column in place of the plain sink column.
            model.SinkVisibility = Visibility.Collapsed;
            model.SinkDriveVisibility = Visibility.Visible;
        }

        protected override void GetInternalTimerSourceText()
        {
            // Refreshes the low-frequency label of the power-on clock before the base updates the
            // timer source text.
            StartupClockVm.LowFreqText = GetLowFrequencyString(OscFrequencyVm.LowOsc);
            base.GetInternalTimerSourceText();
        }

        protected override void ChangeLvrVoltageStatus()
        {
            // Refreshes the high-frequency label whenever the LVR status is recomputed after an
            // oscillator change.
            StartupClockVm.HighFreqText = GetHighFrequencyString(OscFrequencyVm.HighOsc);
            base.ChangeLvrVoltageStatus();
        }

        protected override void CustomCellChanged(IoModel item, object header)
        {
            // Handles clicks on columns whose header starts with "Small". It ignores them when the
            // row shows neither sink column or when the sink column is hidden. Otherwise Small
            // becomes Normal and any other sink type becomes Drive.
            if (header.ToString().StartsWith("Small"))
            {
                if ((item.SinkVisibility != Visibility.Visible
                    && item.SinkDriveVisibility != Visibility.Visible)
                    || SinkColumnVisibility != Visibility.Visible)
                {
                    return;
                }
                item.SinkType = item.SinkType == SinkType.Small ? SinkType.Normal : SinkType.Drive;
            }
        }

        private void SetExCkiSyncModeStatus()
        {
            // When Timer0 does not use the external CKI, the control is disabled and the mode is
            // reset to Enable so that the saved value stays consistent.
            ExCkiSyncModeVm.IsEnable = Timer0SourceVm.Timer0Source == TimerSource.ExternalCki;
            if (!ExCkiSyncModeVm.IsEnable)
            {
                ExCkiSyncModeVm.ExCkiSyncMode = OptionSwitch.Enable;
            }
        }
    }
}
