/*
 * Presents and edits the chip-specific hardware options of an NY8 mask ROM on top of the shared
 * NY8 option view model. Load lets the base load the common options. It then copies the ROM's
 * EX_CKI sync mode, power-on clock, read-IO source, input trigger levels and OSC clamper into
 * child view models, wires the Timer0 source callback, and ends with LayoutChange to set
 * visibility and enable states. Save copies the same child values back into the ROM before the
 * base saves. Two overrides refresh the power-on clock texts when the oscillator selections
 * change.
 */
using System.Windows;
using Quaneno.Chips.Gui.Microns;
using Quaneno.Chips.Gui.MaskOptionWindows.Common.ViewModel;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel.UserControls;
using Quaneno.Core;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel
{
    public class HwOptionNy8A051BCDViewModel : HwOptionNy8ViewModelBase
    {
        #region Constant
        //MKN1060-2053
        //NY8A051F中的用語和An040M標準中的Ex_CKI的描述不同，這是客戶需求的描述，故要把Ex_CKI的顯示描述改為新的
        private const string ExCkiHeader = "EX__CKI to Inst. Clock";
        #endregion

        #region Public Property
        /// <summary>
        /// Child view models are created once per instance and exposed read-only, so bindings keep
        /// the same objects across loads; Load fills them and Save reads them back.
        /// </summary>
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

        public EnableDisableViewModel OscClamperVm
        {
            get { return _oscClamperVm; }
        }

        /// <summary>
        /// Setters return early on an unchanged value, so PropertyChanged fires only on an actual
        /// change.
        /// </summary>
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

        private Visibility _oscClamperVisibility;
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
                RaisePropertyChanged(() => OscClamperVisibility);
            }
        }
        #endregion

        #region Private Field
        private readonly ExCkiSyncModeViewModel _exCkiSyncModeVm = new ExCkiSyncModeViewModel();

        private readonly PowerOnClockViewModel _startupClockVm = new PowerOnClockViewModel();

        private readonly ReadIoSourceViewModel _readOutputDataVm = new ReadIoSourceViewModel();

        private readonly InputVoltageLevelOptionViewModel _triggerLevelVm = new InputVoltageLevelOptionViewModel();

        private readonly EnableDisableViewModel _oscClamperVm = new EnableDisableViewModel();
        #endregion

        #region Constructor
        public HwOptionNy8A051BCDViewModel(IMicronMaskRom maskRom, MaskOptionWindowConfig config, bool isEngineerMode = false, bool isQuanenoEngineerMode = false)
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

            // Runs once to set the initial enable state from the loaded Timer0 source, then is
            // attached as the callback so every later Timer0 source change re-evaluates it. The
            // stored sync mode assigned just below replaces any value forced here.
            SetExCkiSyncModeStatus();
            Timer0SourceVm.Timer0SourceChangedAction = SetExCkiSyncModeStatus;

            ExCkiSyncModeVm.ExCkiSyncMode = maskRom.ExCkiSyncMode;
            ExCkiSyncModeVm.ExCkiHeader = ExCkiHeader;

            StartupClockVm.PowerOnClock = maskRom.PowerOnClock;
            // The clock choice texts come from the ROM's current high and low oscillator settings;
            // the two overrides further down keep them current when the oscillator selection
            // changes.
            StartupClockVm.HighFreqText = GetHighFrequencyString(maskRom.HighOsc);
            StartupClockVm.LowFreqText = GetLowFrequencyString(maskRom.LowOsc);

            ReadOutputDataVm.ReadIoSource = maskRom.ReadIoSource;

            TriggerLevelVm.VIH = maskRom.InputVoltageHighLevel;
            TriggerLevelVm.VIL = maskRom.InputVoltageLowLevel;
            // VIH gets a margin of 5 on all sides, and VIL the same without the left margin.
            TriggerLevelVm.MarginVIH = new Thickness(5d);
            TriggerLevelVm.MarginVIL = new Thickness(0d, 5d, 5d, 5d);

            OscClamperVm.HeaderText = "OSC Clamper";
            OscClamperVm.Option = maskRom.OscClamper;
            // The clamper control is shown only for the NY8A051BCD id in engineer mode; otherwise
            // it is collapsed, but its value is still loaded and saved.
            OscClamperVm.ControlVisibility = maskRom.Id == MaskRomId.NY8A051BCD
                                             && IsEngineerMode
                                                 ? Visibility.Visible
                                                 : Visibility.Collapsed;

            //No enginner mode 
            LayoutChange();
        }

        /// <summary>
        /// Fixed layout: IR current is always disabled, and the noise filter is enabled only for
        /// the NY8A051BCD id. The EX_CKI, power-on clock, read-IO, Timer0 border and trigger-level
        /// groups are always shown.
        /// </summary>
        protected override void LayoutChange()
        {
            IrCurrentVm.IsEnable = false;
            NoiseFilterVm.IsEnable = _maskRom.Id == MaskRomId.NY8A051BCD ? true : false;
            StartupTimeVm.LowTimeVisibility = Visibility.Visible;
            ExCkiSyncModeVm.ControlVisibility = Visibility.Visible;
            StartupClockVm.ControlVisibility = Visibility.Visible;
            ReadOutputDataVm.ControlVisibility = Visibility.Visible;
            Timer0BorderVisibility = Visibility.Visible;
            TriggerLevelVm.ControlVisibility = Visibility.Visible;
            TriggerLevelVm.IsEnable = true;
        }

        protected override void Save(string filePath)
        {
            // Values go from the child view models into the ROM first, so they are already set
            // when base.Save runs.
            _maskRom.ExCkiSyncMode = ExCkiSyncModeVm.ExCkiSyncMode;

            _maskRom.InputVoltageHighLevel = TriggerLevelVm.VIH;
            _maskRom.InputVoltageLowLevel = TriggerLevelVm.VIL;

            _maskRom.PowerOnClock = StartupClockVm.PowerOnClock;
            _maskRom.ReadIoSource = ReadOutputDataVm.ReadIoSource;

            _maskRom.OscClamper = OscClamperVm.Option;

            base.Save(filePath);
        }

        /// <summary>
        /// Refreshes the low-clock text from the live oscillator selection before the base
        /// handling, so the power-on clock choice names the current low oscillator.
        /// </summary>
        protected override void GetInternalTimerSourceText()
        {
            StartupClockVm.LowFreqText = GetLowFrequencyString(OscFrequencyVm.LowOsc);
            base.GetInternalTimerSourceText();
        }

        protected override void ChangeLvrVoltageStatus()
        {
            // Likewise refreshes the high-clock text whenever the LVR voltage status is
            // recomputed.
            StartupClockVm.HighFreqText = GetHighFrequencyString(OscFrequencyVm.HighOsc);
            base.ChangeLvrVoltageStatus();
        }
        #endregion

        #region Private Method

        private void SetExCkiSyncModeStatus()
        {
            // EX_CKI sync mode is editable only when Timer0 runs from ceckp; otherwise it is
            // locked and forced to Enable. For example, switching Timer0 away from ceckp sets the
            // mode to Enable even if Disable was chosen.
            ExCkiSyncModeVm.IsEnable = Timer0SourceVm.Timer0Source == TimerSource.ceckp;

            if (!ExCkiSyncModeVm.IsEnable)
            {
                ExCkiSyncModeVm.ExCkiSyncMode = OptionSwitch.Enable;
            }
        }
        #endregion
    }
}
