/*
 * Presents and edits the hardware options of another NY8 mask ROM variant on top of the shared NY8
 * option view model. Load lets the base load common options, hooks the Timer0 source callback and
 * lays out the LVR selector grid. It then fills child view models for EX_CKI sync, power-on clock,
 * read-IO source and trigger levels, including Schmit. Sink drive strength is a single ROM-wide
 * setting shown on every IO row: Load spreads it to all rows, a cell click toggles it on all rows
 * together, and Save reads it back from the first row. Save writes all child values into the ROM
 * before the base saves.
 */
using System;
using System.Windows;
using Quaneno.Chips.Gui.Microns;
using Quaneno.Chips.Gui.MaskOptionWindows.Common.ViewModel;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.Model;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel.UserControls;
using Quaneno.Core;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel
{
    public class HwOptionNy8A051FViewModel : HwOptionNy8ViewModelBase
    {
        #region Constant
        //MKN1060-2053
        //NY8A051F中的用語和An040M標準中的Ex_CKI的描述不同，這是客戶需求的描述，故要把Ex_CKI的顯示描述改為新的
        private const string ExCkiHeader = "EX__CKI to Inst. Clock";
        #endregion

        #region Public Property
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

        private Visibility _timer0BorderVisibility;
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
                RaisePropertyChanged(() => Timer0BorderVisibility);
            }
        }

        private Visibility _timer0SourceVisibility;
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
                RaisePropertyChanged(() => Timer0SourceVisibility);
            }
        }
        #endregion

        #region Private Field
        private readonly ExCkiSyncModeViewModel _exCkiSyncModeVm = new ExCkiSyncModeViewModel();

        private readonly PowerOnClockViewModel _startupClockVm = new PowerOnClockViewModel();

        private readonly ReadIoSourceViewModel _readOutputDataVm = new ReadIoSourceViewModel();

        private readonly InputVoltageLevelOptionViewModel _triggerLevelVm = new InputVoltageLevelOptionViewModel();
        #endregion

        #region Constructor
        public HwOptionNy8A051FViewModel(IMicronMaskRom maskRom, MaskOptionWindowConfig config, bool isEngineerMode = false, bool isQuanenoEngineerMode = false)
            : base(maskRom, config, isEngineerMode, isQuanenoEngineerMode)
        {
        }
        #endregion

        #region Override Function
        protected override void Load(string filePath)
        {
            NY8MaskRom maskRom = _maskRom as NY8MaskRom;
            //Load Common
            base.Load(filePath);

            // Sets the initial EX_CKI enable state from the loaded Timer0 source and re-evaluates
            // it on each Timer0 source change; the stored mode below replaces whatever it forces.
            SetExCkiSyncModeStatus();
            Timer0SourceVm.Timer0SourceChangedAction = SetExCkiSyncModeStatus;

            // LVR options are laid out in 5 columns by 2 rows, with the always-on choice at column
            // 0, row 1, and the halt-mode option shown.
            LvrVm.LvrColumnNum = 5;
            LvrVm.LvrRowNum = 2;
            LvrVm.AlwaysOnColumn = 0;
            LvrVm.AlwaysOnRow = 1;
            LvrVm.HaltModeOptionVisibility = Visibility.Visible;

            ExCkiSyncModeVm.ExCkiSyncMode = maskRom.ExCkiSyncMode;
            ExCkiSyncModeVm.ExCkiHeader = ExCkiHeader;

            StartupClockVm.PowerOnClock = maskRom.PowerOnClock;
            StartupClockVm.HighFreqText = GetHighFrequencyString(maskRom.HighOsc);
            StartupClockVm.LowFreqText = GetLowFrequencyString(maskRom.LowOsc);

            ReadOutputDataVm.ReadIoSource = maskRom.ReadIoSource;

            TriggerLevelVm.Schmit = maskRom.Schmit;
            TriggerLevelVm.VIH = maskRom.InputVoltageHighLevel;
            TriggerLevelVm.VIL = maskRom.InputVoltageLowLevel;
            // Schmit gets a margin of 5 on all sides, while VIH and VIL drop the left margin.
            TriggerLevelVm.MarginSchmit = new Thickness(5d);
            TriggerLevelVm.MarginVIH = new Thickness(0d, 5d, 5d, 5d);
            TriggerLevelVm.MarginVIL = new Thickness(0d, 5d, 5d, 5d);

            // Weak maps to Small and any other value to Large; for example, Strong shows as Large
            // on every row.
            var sinkType = maskRom.SinkDriveCurrent == SinkDriveCurrentType.Weak
                ? SinkType.Small
                : SinkType.Large;
            // Every row carries the same sink type because the ROM holds one setting for all pins.
            foreach (var item in IoModelGroup)
            {
                item.SinkType = sinkType;
            }

            //No enginner mode 
            LayoutChange();
        }

        /// <summary>
        /// Shows the low start-up time, EX_CKI, power-on clock, read-IO and trigger-level groups
        /// (with Schmit) and the Timer0 border; IR current and noise filter are not touched here.
        /// </summary>
        protected override void LayoutChange()
        {
            StartupTimeVm.LowTimeVisibility = Visibility.Visible;
            ExCkiSyncModeVm.ControlVisibility = Visibility.Visible;
            StartupClockVm.ControlVisibility = Visibility.Visible;
            ReadOutputDataVm.ControlVisibility = Visibility.Visible;
            TriggerLevelVm.ControlVisibility = Visibility.Visible;
            TriggerLevelVm.SchmitVisibility = Visibility.Visible;
            Timer0BorderVisibility = Visibility.Visible;
        }

        protected override void Save(string filePath)
        {
            _maskRom.ExCkiSyncMode = ExCkiSyncModeVm.ExCkiSyncMode;

            _maskRom.Schmit = TriggerLevelVm.Schmit;
            _maskRom.InputVoltageHighLevel = TriggerLevelVm.VIH;
            _maskRom.InputVoltageLowLevel = TriggerLevelVm.VIL;

            _maskRom.PowerOnClock = StartupClockVm.PowerOnClock;
            _maskRom.ReadIoSource = ReadOutputDataVm.ReadIoSource;
            // Reads only the first row and relies on all rows sharing one sink type, so
            // IoModelGroup needs at least one row. Small maps back to Weak, and Large to Strong.
            _maskRom.SinkDriveCurrent = IoModelGroup[0].SinkType == SinkType.Small
                ? SinkDriveCurrentType.Weak
                : SinkDriveCurrentType.Strong;


            base.Save(filePath);
        }

        protected override void CustomLoadIoModel(IoModel model, NY8MicronPin pin, System.Collections.Generic.List<MicronPinFunction> functionList)
        {
            // Pins supporting SMALL_DRIVE show the sink selector and hide the sink-drive cell, and
            // all other pins the reverse, so each row shows exactly one of the two.
            model.SinkVisibility = Visibility.Collapsed;
            model.SinkDriveVisibility = Visibility.Visible;
            if (pin.Supports(MicronPinFunction.SMALL_DRIVE))
            {
                model.SinkVisibility = Visibility.Visible;
                model.SinkDriveVisibility = Visibility.Collapsed;
            }
        }

        protected override void GetInternalTimerSourceText()
        {
            // Keeps the power-on clock's low-clock text in step with the live oscillator
            // selection.
            StartupClockVm.LowFreqText = GetLowFrequencyString(OscFrequencyVm.LowOsc);
            base.GetInternalTimerSourceText();
        }

        protected override void ChangeLvrVoltageStatus()
        {
            StartupClockVm.HighFreqText = GetHighFrequencyString(OscFrequencyVm.HighOsc);
            base.ChangeLvrVoltageStatus();
        }
        #endregion

        #region Private Method
        private void SetExCkiSyncModeStatus()
        {
            // Editable only with Timer0 on ceckp; otherwise locked and forced to Enable.
            ExCkiSyncModeVm.IsEnable = Timer0SourceVm.Timer0Source == TimerSource.ceckp;

            if(!ExCkiSyncModeVm.IsEnable)
            {
                ExCkiSyncModeVm.ExCkiSyncMode = OptionSwitch.Enable;
            }
        }

        /// <summary>
        /// Any header starting with "Small" flips the sink type between Small and Large, then
        /// copies it to every row so the single ROM-wide setting stays consistent for Save. Rows
        /// showing neither sink cell ignore the click. Example: with all rows Large, a click on any
        /// row makes all rows Small, and Save writes Weak.
        /// </summary>
        protected override void CustomCellChanged(IoModel item, object header)
        {
            if (header.ToString().StartsWith("Small"))
            {
                if (item.SinkVisibility != Visibility.Visible &&
                    item.SinkDriveVisibility != Visibility.Visible)
                    return;

                item.SinkType = item.SinkType == SinkType.Small ? SinkType.Large : SinkType.Small;

                foreach (var model in IoModelGroup)
                {
                    model.SinkType = item.SinkType;
                }
            }
        }
        #endregion
    }
}
