/*
 * Extends the NY8 hardware-option view model with child view models for EX_CKI sync mode, power-on
 * clock, read-I/O source, 32K crystal speed-up, input trigger levels and PWM/buzzer placement on
 * PB.2. Load lets the base load first, then copies each option from the NY8 mask ROM into its
 * child view model and sets their layout. Save writes the options back to the mask ROM before the
 * base Save runs. EX_CKI sync is enabled only for the internal-instruction timer source, and
 * crystal speed-up only when the low oscillator is a crystal; when disabled, each is forced to a
 * fixed value.
 */
using System.Windows;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.Model;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel.UserControls;
using Quaneno.Chips.Gui.Microns;
using Quaneno.Chips.Gui.Service;
using Quaneno.Core;
using System.Linq;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel
{
    public class HwOptionNy8A053BDViewModel: HwOptionNy8ViewModelBase
    {
        /// <summary>
        /// Header text handed to the EX_CKI child view model during Load.
        /// </summary>
        private const string ExCkiHeader = "EX__CKI to Inst. Clock";

        private Visibility _timer0BorderVisibility;
        private Visibility _timer0SourceVisibility;
        
        #region --Properties--
        public ExCkiSyncModeViewModel ExCkiSyncModeVm { get { return _exCkiSyncModeVm; } }
        public PowerOnClockViewModel StartupClockVm { get { return _startupClockVm; } }
        public ReadIoSourceViewModel ReadOutputDataVm { get { return _readOutputDataVm; } }
        public Xtl32SpeedUpViewModel BackupDisableVm { get { return _backupDisableVm; } }
        public InputVoltageLevelOptionViewModel TriggerLevelVm { get { return _triggerLevelVm; } }
        public PwmBuzzerLocationOptionViewModel PwmBuzzerLocationVm { get { return _pwmBuzzerLocationVm; } }
        #endregion

        #region --Binding Properties--
        /// <summary>
        /// Set to Visible by LayoutChange; like the next property, an unchanged value raises no
        /// change notification.
        /// </summary>
        public Visibility Timer0BorderVisibility
        {
            get { return _timer0BorderVisibility; }
            set {
                if (_timer0BorderVisibility == value) { return; }
                _timer0BorderVisibility = value;
                RaisePropertyChanged("Timer0BorderVisibility");
            }
        }
        public Visibility Timer0SourceVisibility
        {
            get { return _timer0SourceVisibility; }
            set
            {
                if (_timer0SourceVisibility == value) { return; }
                _timer0SourceVisibility = value;
                RaisePropertyChanged("Timer0SourceVisibility");
            }
        }
        #endregion


        /// <summary>
        /// Created once per instance and exposed read-only for binding; Load fills them and Save
        /// reads them back.
        /// </summary>
        readonly ExCkiSyncModeViewModel _exCkiSyncModeVm = new ExCkiSyncModeViewModel();
        readonly PowerOnClockViewModel _startupClockVm = new PowerOnClockViewModel();
        readonly ReadIoSourceViewModel _readOutputDataVm = new ReadIoSourceViewModel();
        readonly Xtl32SpeedUpViewModel _backupDisableVm = new Xtl32SpeedUpViewModel();
        readonly InputVoltageLevelOptionViewModel _triggerLevelVm = new InputVoltageLevelOptionViewModel();
        readonly PwmBuzzerLocationOptionViewModel _pwmBuzzerLocationVm = new PwmBuzzerLocationOptionViewModel();


        public HwOptionNy8A053BDViewModel(IMicronMaskRom maskRom, MaskOptionWindowConfig config, bool isEngineerMode = false, bool isQuanenoEngineerMode = false)
            : base(maskRom, config, isEngineerMode, isQuanenoEngineerMode)
        {
        }


        protected override void Load(string filePath)
        {
            // The cast throws if the injected mask ROM is not an NY8MaskRom, and it runs before
            // the base loads anything.
            var maskRom = (NY8MaskRom)_maskRom;
            base.Load(filePath);
            // Evaluates the current Timer0 source once now; the next line hooks the same method so
            // later source changes re-run it.
            SetExCkiSyncModeStatus();
            Timer0SourceVm.Timer0SourceChangedAction = SetExCkiSyncModeStatus;

            ExCkiSyncModeVm.ExCkiSyncMode = maskRom.ExCkiSyncMode;
            ExCkiSyncModeVm.ExCkiHeader = ExCkiHeader;

            StartupClockVm.PowerOnClock = maskRom.PowerOnClock;
            // Frequency labels come from the stored mask ROM here; later oscillator changes
            // refresh them from OscFrequencyVm instead.
            StartupClockVm.HighFreqText = GetHighFrequencyString(maskRom.HighOsc);
            StartupClockVm.LowFreqText = GetLowFrequencyString(maskRom.LowOsc);

            ReadOutputDataVm.ReadIoSource = maskRom.ReadIoSource;

            BackupDisableVm.Xtl32SpeedUp = maskRom.Xtl32KSpeedUp;

            TriggerLevelVm.VIH = maskRom.InputVoltageHighLevel;
            TriggerLevelVm.VIL = maskRom.InputVoltageLowLevel;
            // No port label; both margins are 5 left, 0 top, 5 right, 5 bottom.
            TriggerLevelVm.PortText = string.Empty;
            TriggerLevelVm.MarginVIH = new Thickness(5, 0, 5, 5);
            TriggerLevelVm.MarginVIL = new Thickness(5, 0, 5, 5);

            PwmBuzzerLocationVm.PwmAtPb2 = maskRom.PwmAtPb2;
            PwmBuzzerLocationVm.BuzzerAtPb2 = maskRom.BuzzerAtPb2;
            // Removes the PB.2 row and hides the PWM and buzzer columns, because PB.2 placement is
            // set through this child view model instead.
            PwmBuzzerLocationChanged();

            LayoutChange();
        }

        protected override void LayoutChange()
        {
            // The array holds one id, so this is simply an equality test: both controls are
            // enabled only for NY8A053BD.
            IrCurrentVm.IsEnable = new[] { MaskRomId.NY8A053BD }.Any(body => body == _maskRom.Id);
            NoiseFilterVm.IsEnable = new[] { MaskRomId.NY8A053BD }.Any(body => body == _maskRom.Id);
            StartupTimeVm.LowTimeVisibility = Visibility.Visible;

            ExCkiSyncModeVm.ControlVisibility = Visibility.Visible;
            StartupClockVm.ControlVisibility = Visibility.Visible;
            ReadOutputDataVm.ControlVisibility = Visibility.Visible;
            Timer0BorderVisibility = Visibility.Visible;
            BackupDisableVm.ControlVisibility = Visibility.Visible;
            TriggerLevelVm.ControlVisibility = Visibility.Visible;
            TriggerLevelVm.IsEnable = true;
            PwmBuzzerLocationVm.ControlVisibility = Visibility.Visible;
            PwmBuzzerLocationVm.IsEnable = true;
        }


        /// <summary>
        /// Values are copied into the mask ROM first so that the base Save works with the edited
        /// options.
        /// </summary>
        protected override void Save(string filePath)
        {
            _maskRom.ExCkiSyncMode = ExCkiSyncModeVm.ExCkiSyncMode;
            _maskRom.PowerOnClock = StartupClockVm.PowerOnClock;
            _maskRom.ReadIoSource = ReadOutputDataVm.ReadIoSource;
            _maskRom.Xtl32KSpeedUp = BackupDisableVm.Xtl32SpeedUp;
            _maskRom.InputVoltageHighLevel = TriggerLevelVm.VIH;
            _maskRom.InputVoltageLowLevel = TriggerLevelVm.VIL;
            _maskRom.PwmAtPb2 = PwmBuzzerLocationVm.PwmAtPb2;
            _maskRom.BuzzerAtPb2 = PwmBuzzerLocationVm.BuzzerAtPb2;

            base.Save(filePath);
        }

        /// <summary>
        /// 以OsciilationUserControlViewModel中的LowOsc為依據更顯示TimerSource的顯示文字
        /// </summary>
        protected override void GetInternalTimerSourceText()
        {
            // Refreshes the low-frequency label from the current oscillator choice, then runs the
            // base logic, then re-checks whether crystal speed-up may stay enabled.
            StartupClockVm.LowFreqText = GetLowFrequencyString(OscFrequencyVm.LowOsc);
            base.GetInternalTimerSourceText();
            SetXtlSpeedUpStatus();
        }

        protected override void ChangeLvrVoltageStatus()
        {
            // Keeps the high-frequency label in step with the selected high oscillator.
            StartupClockVm.HighFreqText = GetHighFrequencyString(OscFrequencyVm.HighOsc);
            base.ChangeLvrVoltageStatus();
        }

        void SetXtlSpeedUpStatus()
        {
            // Example: LowOsc set to Xtl enables the option; any other mode disables it and forces
            // speed-up Off, so a disabled option is never saved as On.
            BackupDisableVm.IsEnable = (OscFrequencyVm.LowOsc == OscMode.Xtl);
            if (!BackupDisableVm.IsEnable)
            {
                BackupDisableVm.Xtl32SpeedUp = OptionSwitch.Off;
            }
        }

        void SetExCkiSyncModeStatus()
        {
            // Example: any source other than InternalInstruction disables the option and forces
            // sync mode On.
            ExCkiSyncModeVm.IsEnable = Timer0SourceVm.Timer0Source == TimerSource.InternalInstruction;
            if (!ExCkiSyncModeVm.IsEnable)
            {
                ExCkiSyncModeVm.ExCkiSyncMode = OptionSwitch.On;
            }
        }

        void PwmBuzzerLocationChanged()
        {
            // Finds the first row whose pin name is exactly "PB.2"; only that one row is removed,
            // and nothing is removed if none matches.
            IoModel modelPb2 = null;
            
            foreach (var ioModel in IoModelGroup)
            {
                if (ioModel.PinName != "PB.2") { continue; }
                modelPb2 = ioModel; 
                break;
            }

            if (modelPb2 != null) { IoModelGroup.Remove(modelPb2); }

            // Both columns are collapsed whether or not a PB.2 row was found.
            PwmColumnVisibility = Visibility.Collapsed;
            BuzzerColumnVisibility = Visibility.Collapsed;
        }

        protected override void Ok()
        {
            // Both functions on PB.2 only raise a warning; base.Ok still runs afterwards.
            if (PwmBuzzerLocationVm.BuzzerAtPb2 == OptionSwitch.On &&
                PwmBuzzerLocationVm.PwmAtPb2 == OptionSwitch.On)
            {
                MessageService.ShowWarning(MessageService.GetMessageString("W0004"), MessageService.GetMessageString("M0004"));
            }

            base.Ok();
        }
    }
}
