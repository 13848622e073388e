/*
 * Presents and edits the hardware options of an NY8 mask ROM variant with low-crystal options, on
 * top of the shared NY8 option view model. Load lets the base load common settings and fills child
 * view models for EX_CKI sync, power-on clock, read-IO source, trigger levels, crystal current
 * enhancement, built-in capacitor and 32K speed-up. It also hooks callbacks on the Timer0 source,
 * LVR voltage and built-in capacitor. These callbacks and the timer-source override keep dependent
 * options consistent: the crystal options are editable only with the LXTAL low oscillator, and the
 * built-in capacitor and LVR_39 exclude each other. Per-pin large-drive flags are mapped between
 * pins and IO rows, and Save writes every child value back before the base saves.
 */
using System.Windows;
using Quaneno.Chips.Gui.Microns;
using Quaneno.Chips.Gui.MaskOptionWindows.Common.ViewModel;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.Model;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel.UserControls;
using Quaneno.Core;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel
{
    public class HwOptionNy8A051EViewModel : HwOptionNy8ViewModelBase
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

        public LXtalCurrentEnhanceViewModel LXtalCurrentEnhanceVm
        {
            get { return _lXtalCurrentEnhanceVm; }
        }

        public BuildInCapViewModel BuildInCapVm
        {
            get { return _buildInCapVm; }
        }

        public Xtl32SpeedUpViewModel BackupVm
        {
            get { return _backupVm; }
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

        private readonly LXtalCurrentEnhanceViewModel _lXtalCurrentEnhanceVm = new LXtalCurrentEnhanceViewModel();

        private readonly BuildInCapViewModel _buildInCapVm = new BuildInCapViewModel();

        private readonly Xtl32SpeedUpViewModel _backupVm = new Xtl32SpeedUpViewModel();
        #endregion

        #region Constructor
        public HwOptionNy8A051EViewModel(IMicronMaskRom maskRom, MaskOptionWindowConfig config, bool isEngineerMode = false, bool isQuanenoEngineerMode = false)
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

            // Sets the initial EX_CKI enable state, then reruns on every Timer0 source change; the
            // stored mode assigned below replaces whatever it forced.
            SetExCkiSyncModeStatus();
            Timer0SourceVm.Timer0SourceChangedAction = SetExCkiSyncModeStatus;

            // From here on, selecting LVR_39 clears the built-in capacitor (see
            // OnLvrVoltageChanged).
            LvrVm.LvrVoltageChanged = OnLvrVoltageChanged;

            ExCkiSyncModeVm.ExCkiSyncMode = maskRom.ExCkiSyncMode;
            ExCkiSyncModeVm.ExCkiHeader = ExCkiHeader;

            StartupClockVm.PowerOnClock = maskRom.PowerOnClock;
            StartupClockVm.HighFreqText = GetHighFrequencyString(maskRom.HighOsc);
            StartupClockVm.LowFreqText = GetLowFrequencyString(maskRom.LowOsc);

            ReadOutputDataVm.ReadIoSource = maskRom.ReadIoSource;

            TriggerLevelVm.VIH = maskRom.InputVoltageHighLevel;
            TriggerLevelVm.VIL = maskRom.InputVoltageLowLevel;
            TriggerLevelVm.MarginVIH = new Thickness(5d);
            TriggerLevelVm.MarginVIL = new Thickness(0d, 5d, 5d, 5d);

            LXtalCurrentEnhanceVm.LXtalCurrentEnhance = maskRom.LXtalCurrentEnhance;

            BuildInCapVm.BuildInCap = maskRom.ELxtBuildInCap;
            // Attached after the stored capacitor is assigned; from then on a capacitor change
            // adjusts the LVR voltage through OnBuildInCapChanged.
            BuildInCapVm.BuildInCapChanged = OnBuildInCapChanged;

            // The speed-up control is always shown; SetBackUpControlStatus decides whether it is
            // editable.
            BackupVm.ControlVisibility = Visibility.Visible;
            BackupVm.Xtl32SpeedUp = maskRom.Xtl32KSpeedUp;

            //No enginner mode 
            LayoutChange();
        }

        /// <summary>
        /// IR current and noise filter are always disabled here, the remaining groups are always
        /// shown, and trigger levels are enabled.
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
            TriggerLevelVm.IsEnable = true;
        }

        /// <summary>
        /// Child values, including the three crystal options, go into the ROM before base.Save
        /// runs.
        /// </summary>
        protected override void Save(string filePath)
        {
            _maskRom.ExCkiSyncMode = ExCkiSyncModeVm.ExCkiSyncMode;

            _maskRom.InputVoltageHighLevel = TriggerLevelVm.VIH;
            _maskRom.InputVoltageLowLevel = TriggerLevelVm.VIL;

            _maskRom.PowerOnClock = StartupClockVm.PowerOnClock;
            _maskRom.ReadIoSource = ReadOutputDataVm.ReadIoSource;
            _maskRom.LXtalCurrentEnhance = LXtalCurrentEnhanceVm.LXtalCurrentEnhance;
            _maskRom.ELxtBuildInCap = BuildInCapVm.BuildInCap;
            _maskRom.Xtl32KSpeedUp = BackupVm.Xtl32SpeedUp;

            base.Save(filePath);
        }

        protected override void CustomLoadIoModel(IoModel model, NY8MicronPin pin, System.Collections.Generic.List<MicronPinFunction> functionList)
        {
            // The large-drive cell is hidden unless the pin's function list contains LARGE_DRIVE;
            // only then is the pin's setting read, with Enable shown as checked.
            model.DriveVisibility = Visibility.Collapsed;
            if (functionList.Contains(MicronPinFunction.LARGE_DRIVE))
            {
                model.DriveVisibility = Visibility.Visible;
                model.IsLargeDrive = pin.LargeDrive == OptionSwitch.Enable;
            }
        }

        protected override void CustomSaveIoModel(IoModel model, NY8MicronPin pin)
        {
            // Maps the row flag back: true gives Enable and false gives Disable, including for
            // rows whose cell is hidden.
            pin.LargeDrive = model.IsLargeDrive ? OptionSwitch.Enable : OptionSwitch.Disable;
        }

        protected override void CustomCellChanged(IoModel item, object header)
        {
            // A click in the Large Drive column toggles the flag, but rows without that function
            // (collapsed cell) ignore it.
            if (header.Equals("Large Drive"))
            {
                if (item.DriveVisibility == Visibility.Collapsed) return;
                item.IsLargeDrive = !item.IsLargeDrive;
            }
        }

        protected override void GetInternalTimerSourceText()
        {
            // After the base update, re-gates the three crystal options against the new low
            // oscillator. Selecting LIRC also recomputes the LVR status while keeping the current
            // LVR voltage.
            StartupClockVm.LowFreqText = GetLowFrequencyString(OscFrequencyVm.LowOsc);
            base.GetInternalTimerSourceText();

            SetBackUpControlStatus();
            SetEnhanceCurrentStatus();
            SetBuildInCapStatus();

            if (OscFrequencyVm.LowOsc == OscMode.LIRC)
            {
                RestoreLvrVoltageStatus(LvrVm.LvrVoltage);
            }
        }

        protected override void ChangeLvrVoltageStatus()
        {
            StartupClockVm.HighFreqText = GetHighFrequencyString(OscFrequencyVm.HighOsc);
            base.ChangeLvrVoltageStatus();
        }
        #endregion

        #region Private Method
        /// <summary>
        /// Speed-up is editable only with LXTAL; any other low oscillator locks it and forces
        /// Disable, which is then what Save writes.
        /// </summary>
        private void SetBackUpControlStatus()
        {
            BackupVm.IsEnable = OscFrequencyVm.LowOsc == OscMode.LXTAL;
            if (!BackupVm.IsEnable)
            {
                BackupVm.Xtl32SpeedUp = OptionSwitch.Disable;
            }
        }

        /// <summary>
        /// Current enhancement uses the same gate and is reset to Default when the low oscillator
        /// is not LXTAL.
        /// </summary>
        private void SetEnhanceCurrentStatus()
        {
            LXtalCurrentEnhanceVm.IsEnable = OscFrequencyVm.LowOsc == OscMode.LXTAL;
            if (!LXtalCurrentEnhanceVm.IsEnable)
            {
                LXtalCurrentEnhanceVm.LXtalCurrentEnhance = LXtalCurrentEnhance.Default;
            }
        }

        /// <summary>
        /// Unlike the two options above, the capacitor's value is left as is; only its enable state
        /// follows LXTAL.
        /// </summary>
        private void SetBuildInCapStatus()
        {
            BuildInCapVm.IsEnable = OscFrequencyVm.LowOsc == OscMode.LXTAL;
        }

        private void SetExCkiSyncModeStatus()
        {
            ExCkiSyncModeVm.IsEnable = Timer0SourceVm.Timer0Source == TimerSource.ceckp;

            if (!ExCkiSyncModeVm.IsEnable)
            {
                ExCkiSyncModeVm.ExCkiSyncMode = OptionSwitch.Enable;
            }
        }

        /// <summary>
        /// LVR_39 and a built-in capacitor exclude each other: selecting LVR_39 sets the capacitor
        /// to Disable.
        /// </summary>
        private void OnLvrVoltageChanged()
        {
            if (LvrVm.LvrVoltage == LvrVoltage.LVR_39)
            {
                BuildInCapVm.BuildInCap = ELxtBuildInCap.Disable;
            }
        }

        /// <summary>
        /// The reverse direction: picking any capacitor moves LVR_39 down to LVR_20 and sets
        /// Lvr16Enable to false, while setting the capacitor back to Disable recomputes the LVR
        /// status and keeps the chosen voltage. Example: with LVR_39 selected, choosing a capacitor
        /// leaves LVR_20 selected and Lvr16Enable false.
        /// </summary>
        private void OnBuildInCapChanged()
        {
            if (BuildInCapVm.BuildInCap != ELxtBuildInCap.Disable)
            {
                if (LvrVm.LvrVoltage == LvrVoltage.LVR_39)
                {
                    LvrVm.LvrVoltage = LvrVoltage.LVR_20;
                }

                LvrVm.Lvr16Enable = false;
            }
            else
            {
                RestoreLvrVoltageStatus(LvrVm.LvrVoltage);
            }
        }

        /// <summary>
        /// The voltage is captured before ChangeLvrVoltageStatus runs and assigned back afterward,
        /// so the selection survives whatever that recomputation sets. The call also refreshes the
        /// high-clock text through the override above.
        /// </summary>
        private void RestoreLvrVoltageStatus(LvrVoltage currentVoltage)
        {
            ChangeLvrVoltageStatus();
            LvrVm.LvrVoltage = currentVoltage;
        }
        #endregion
    }
}
