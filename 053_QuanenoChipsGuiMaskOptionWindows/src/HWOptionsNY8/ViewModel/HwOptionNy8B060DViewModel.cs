/*
 * Builds the B060D option page on the NY8 base. It adds controls for external clock sync mode,
 * startup clock, read IO source, 32 kHz crystal speed-up, and Schmitt, VIH and VIL trigger levels.
 * Load copies mask ROM values into them, LayoutChange shows them, and Save writes them back before
 * the base save. Overrides that react to oscillator changes refresh clock labels and enable or
 * disable dependent controls. Sync mode is enabled only for an external timer clock and forced On
 * otherwise. Speed-up is enabled only for a crystal low oscillator and forced Off otherwise.
 */
namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel
{
    using System.Windows;

    using Quaneno.Gui.Wpf.Core.Mvvm;
    using Microns;
    using Quaneno.Core;
    using UserControls;

    public class HwOptionNy8B060DViewModel : HwOptionNy8ViewModelBase
    {
        #region Private Constant

        private const string ExCki0Text = "EX__CKI0";
        private const string ExCki0Header = "EX__CKI0 to Inst. Clock";
        private const int Pb1Index = 9;

        #endregion

        #region Property

        public ExCkiSyncModeViewModel ExCkiSyncModeVm => _exCkiSyncModeVm;

        public PowerOnClockViewModel StartupClockVm => _startupClockVm;

        public ReadIoSourceViewModel ReadIoSourceVm => _readIoSourceVm;

        public Xtl32SpeedUpViewModel Xtl32SpeedUpVm => _xtl32SpeedUpVm;

        public InputVoltageLevelOptionViewModel TriggerLevelVm => _triggerLevelVm;

        /// <summary>
        /// The setter raises PropertyChanged only when the value really changes, so setting the
        /// same value again does not notify bindings.
        /// </summary>
        public Visibility Timer0BorderVisibility
        {
            get
            {
                return _timer0BorderVisibility;
            }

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
            get
            {
                return _timer0SourceVisibility;
            }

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

        #endregion

        #region Private

        private readonly ExCkiSyncModeViewModel _exCkiSyncModeVm = new ExCkiSyncModeViewModel();
        private readonly PowerOnClockViewModel _startupClockVm = new PowerOnClockViewModel();
        private readonly ReadIoSourceViewModel _readIoSourceVm = new ReadIoSourceViewModel();
        private readonly Xtl32SpeedUpViewModel _xtl32SpeedUpVm = new Xtl32SpeedUpViewModel();
        private readonly InputVoltageLevelOptionViewModel _triggerLevelVm = new InputVoltageLevelOptionViewModel();
        /// <summary>
        /// Left at the default Visibility value, which is Visible, until LayoutChange sets it.
        /// </summary>
        private Visibility _timer0BorderVisibility;
        private Visibility _timer0SourceVisibility;

        #endregion

        public HwOptionNy8B060DViewModel(IMicronMaskRom maskRom, MaskOptionWindowConfig config, bool isEngineerMode = false, bool isQuanenoEngineerMode = false)
            : base(maskRom, config, isEngineerMode, isQuanenoEngineerMode)
        {
        }

        protected override void Load(string filePath)
        {
            var maskRom = _maskRom;
            base.Load(filePath);
            // Runs once for the loaded timer source, and is then attached so each Timer0 source
            // change runs it again.
            SetExCkiSyncModeStatus();
            Timer0SourceVm.Timer0SourceChangedAction = SetExCkiSyncModeStatus;
            // Set after the status check, so the stored sync mode replaces the On that check may
            // have forced.
            ExCkiSyncModeVm.ExCkiSyncMode = maskRom.ExCkiSyncMode;
            ExCkiSyncModeVm.ExCkiHeader = ExCki0Header;
            StartupClockVm.PowerOnClock = maskRom.PowerOnClock;
            StartupClockVm.HighFreqText = GetHighFrequencyString(maskRom.HighOsc);
            StartupClockVm.LowFreqText = GetLowFrequencyString(maskRom.LowOsc);
            ReadIoSourceVm.ReadIoSource = maskRom.ReadIoSource;
            Xtl32SpeedUpVm.Xtl32SpeedUp = maskRom.Xtl32KSpeedUp;
            TriggerLevelVm.SchmitVisibility = Visibility.Visible;
            TriggerLevelVm.Schmit = maskRom.Schmit;
            TriggerLevelVm.VIH = maskRom.InputVoltageHighLevel;
            TriggerLevelVm.VIL = maskRom.InputVoltageLowLevel;
            TriggerLevelVm.MarginSchmit = new Thickness(10, 5, 5, 5);
            TriggerLevelVm.MarginVIH = new Thickness(5);
            TriggerLevelVm.MarginVIL = new Thickness(5);
            LayoutChange();
        }

        /// <summary>
        /// Does not call the base; it only makes this page's controls visible and enables the IR
        /// current and noise filter controls.
        /// </summary>
        protected override void LayoutChange()
        {
            IrCurrentVm.IsEnable = true;
            NoiseFilterVm.IsEnable = true;
            StartupTimeVm.LowTimeVisibility = Visibility.Visible;
            ExCkiSyncModeVm.ControlVisibility = Visibility.Visible;
            StartupClockVm.ControlVisibility = Visibility.Visible;
            ReadIoSourceVm.ControlVisibility = Visibility.Visible;
            Xtl32SpeedUpVm.ControlVisibility = Visibility.Visible;
            Timer0BorderVisibility = Visibility.Visible;
            TriggerLevelVm.ControlVisibility = Visibility.Visible;
        }

        protected override void Save(string filePath)
        {
            // Copied before base.Save so the base writes the file with the values from this page.
            _maskRom.ExCkiSyncMode = ExCkiSyncModeVm.ExCkiSyncMode;
            _maskRom.PowerOnClock = StartupClockVm.PowerOnClock;
            _maskRom.ReadIoSource = ReadIoSourceVm.ReadIoSource;
            _maskRom.Xtl32KSpeedUp = Xtl32SpeedUpVm.Xtl32SpeedUp;
            _maskRom.Schmit = TriggerLevelVm.Schmit;
            _maskRom.InputVoltageHighLevel = TriggerLevelVm.VIH;
            _maskRom.InputVoltageLowLevel = TriggerLevelVm.VIL;
            base.Save(filePath);
        }

        protected override void GetInternalTimerSourceText()
        {
            StartupClockVm.LowFreqText = GetLowFrequencyString(OscFrequencyVm.LowOsc);
            // A low oscillator of EXT labels the internal source I__LRC; any other mode labels it
            // E__LXT.
            Timer0SourceVm.InternalSourceText = OscFrequencyVm.LowOsc == OscMode.EXT ? "I__LRC" : "E__LXT";
            Timer0SourceVm.ExCkiText = ExCki0Text;
            // Also refreshes the speed-up state, because it depends on the low oscillator mode
            // read above.
            SetInstClockVisibility();
            SetXtlSpeedUpStatus();
        }

        protected override void ChangeLvrVoltageStatus()
        {
            // Refreshes the startup clock's high-frequency label from the current oscillator
            // before the base handles LVR.
            StartupClockVm.HighFreqText = GetHighFrequencyString(OscFrequencyVm.HighOsc);
            base.ChangeLvrVoltageStatus();
        }

        private void SetXtlSpeedUpStatus()
        {
            // Enabled only when the low oscillator is XTL; otherwise the value is reset to Off so
            // a non-XTL setup does not keep an earlier On.
            Xtl32SpeedUpVm.IsEnable = OscFrequencyVm.LowOsc == OscMode.XTL;
            if (Xtl32SpeedUpVm.IsEnable == false)
            {
                Xtl32SpeedUpVm.Xtl32SpeedUp = OptionSwitch.Off;
            }
        }

        private void SetExCkiSyncModeStatus()
        {
            // Enabled only when the Timer0 source is Exclk; otherwise sync mode is forced On.
            ExCkiSyncModeVm.IsEnable = Timer0SourceVm.Timer0Source == TimerSource.Exclk;
            if (ExCkiSyncModeVm.IsEnable == false)
            {
                ExCkiSyncModeVm.ExCkiSyncMode = OptionSwitch.On;
            }
        }
    }
}
