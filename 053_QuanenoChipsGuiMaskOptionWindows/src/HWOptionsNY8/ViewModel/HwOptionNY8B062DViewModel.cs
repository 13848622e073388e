/*
 * Edits the mask options for one NY8 chip variant: it extends a shared option view model with six
 * child view models for settings that variant adds. Load lets the base load first, then copies the
 * mask ROM's values into the child view models and applies the layout. Save copies the child
 * values back into the mask ROM before the base saves. Callbacks and overrides keep dependent
 * controls consistent: the Timer0 source enables or disables the external clock sync mode, and the
 * low oscillator enables or disables the crystal speed-up and current-enhance options.
 */
using System.Collections.Generic;
using System.Windows;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.Model;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel.UserControls;
using Quaneno.Chips.Gui.Microns;
using Quaneno.Chips.Gui.Properties;
using Quaneno.Core;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel
{
    public class HwOptionNy8B062DViewModel : HwOptionNy8ViewModelBase
    {
        #region UserControl ViewModel
        public ExCkiSyncModeViewModel ExCkiSyncModeVm
        {
            get { return _exCkiSyncModeVm; }
        }

        /// <summary>
        /// Each child view model is created once with the window model and never replaced, so
        /// bindings to these getter-only properties stay valid without change notification.
        /// </summary>
        private readonly ExCkiSyncModeViewModel _exCkiSyncModeVm = new ExCkiSyncModeViewModel();

        public PowerOnClockViewModel StartupClockVm
        {
            get { return _startupClockVm; }
        }

        private readonly PowerOnClockViewModel _startupClockVm = new PowerOnClockViewModel();

        public ReadIoSourceViewModel ReadIoSourceVm
        {
            get { return _readIoSourceVm; }
        }

        private readonly ReadIoSourceViewModel _readIoSourceVm = new ReadIoSourceViewModel();

        public Xtl32SpeedUpViewModel Xtl32SpeedUpVm
        {
            get { return _xtl32SpeedUpVm; }
        }

        private readonly Xtl32SpeedUpViewModel _xtl32SpeedUpVm = new Xtl32SpeedUpViewModel();

        public InputVoltageLevelOptionViewModel TriggerLevelVm
        {
            get { return _triggerLevelVm; }
        }

        private readonly InputVoltageLevelOptionViewModel _triggerLevelVm = new InputVoltageLevelOptionViewModel();

        public LXtalCurrentEnhanceViewModel LXtalCurrentEnhanceVm
        {
            get { return _lXtalCurrentEnhanceVm; }
        }

        private readonly LXtalCurrentEnhanceViewModel _lXtalCurrentEnhanceVm = new LXtalCurrentEnhanceViewModel();
        #endregion

        /// <summary>
        /// The text is shown as Timer0's external clock label, and the header titles the sync mode
        /// control.
        /// </summary>
        private const string ExCki0Text = "EX__CKI0";
        private const string ExCki0Header = "EX__CKI0 to Inst. Clock";
        private const int Pb1Index = 9;
        
        public HwOptionNy8B062DViewModel(IMicronMaskRom maskRom, MaskOptionWindowConfig config, bool isEngineerMode = false, bool isQuanenoEngineerMode = false) : 
            base(maskRom, config, isEngineerMode, isQuanenoEngineerMode) { }

        private System.Windows.Visibility _timer0BorderVisibility;
        public System.Windows.Visibility Timer0BorderVisibility
        {
            get { return _timer0BorderVisibility; }
            set
            {
                // Setting the same value again returns early, so bindings get no redundant
                // PropertyChanged.
                if (_timer0BorderVisibility == value) return;
                _timer0BorderVisibility = value;
                RaisePropertyChanged(nameof(Timer0BorderVisibility));
            }
        }

        private System.Windows.Visibility _timer0SourceVisibility;
        public System.Windows.Visibility Timer0SourceVisibility
        {
            get { return _timer0SourceVisibility; }
            set
            {
                if (_timer0SourceVisibility == value) return;
                _timer0SourceVisibility = value;
                RaisePropertyChanged(nameof(Timer0SourceVisibility));
            }
        }
        
        private System.Windows.Visibility _pwmOptionColumnVisibility;
        public Visibility PwmOptionColumnVisibility
        {
            get { return _pwmOptionColumnVisibility; }
            set
            {
                if (_pwmOptionColumnVisibility == value) return;
                _pwmOptionColumnVisibility = value;
                RaisePropertyChanged(nameof(PwmOptionColumnVisibility));
            }
        }

        private System.Windows.Visibility _engineerControlVisibility;
        public System.Windows.Visibility EngineerControlVisibility
        {
            get { return _engineerControlVisibility; }
            set
            {
                if (_engineerControlVisibility == value) return;
                _engineerControlVisibility = value;
                RaisePropertyChanged(nameof(EngineerControlVisibility));
            }
        }

        protected override void Load(string filePath)
        {
            // The cast throws InvalidCastException if the mask ROM is not an NY8MaskRom; the local
            // keeps the reference taken before base.Load runs.
            var maskRom = (NY8MaskRom)_maskRom;

            base.Load(filePath);
             
            // Sets the initial enabled state once, then registers the same method so each later
            // Timer0 source change re-evaluates it.
            SetExCkiSyncModeStatus();
            Timer0SourceVm.Timer0SourceChangedAction = SetExCkiSyncModeStatus;
            
            // Because this runs after the status check, the loaded mode replaces any forced On
            // until the Timer0 source next changes.
            ExCkiSyncModeVm.ExCkiSyncMode = maskRom.ExCkiSyncMode;
            ExCkiSyncModeVm.ExCkiHeader = ExCki0Header;

            StartupClockVm.PowerOnClock = maskRom.PowerOnClock;
            // These labels come from the ROM's oscillators here; GetInternalTimerSourceText and
            // ChangeLvrVoltageStatus later refresh them from the oscillator selection.
            StartupClockVm.HighFreqText = GetHighFrequencyString(maskRom.HighOsc);
            StartupClockVm.LowFreqText = GetLowFrequencyString(maskRom.LowOsc);

            ReadIoSourceVm.ReadIoSource = maskRom.ReadIoSource;

            Xtl32SpeedUpVm.Xtl32SpeedUp = maskRom.Xtl32KSpeedUp;

            TriggerLevelVm.VIH = maskRom.InputVoltageHighLevel;
            TriggerLevelVm.VIL = maskRom.InputVoltageLowLevel;
            TriggerLevelVm.MarginVIH = new Thickness(10 ,5 , 5 ,5);
            TriggerLevelVm.MarginVIL = new Thickness(5);

            LXtalCurrentEnhanceVm.LXtalCurrentEnhance = maskRom.LXtalCurrentEnhance;

            // The engineering-only controls appear only in Quaneno engineer mode, not in plain
            // engineer mode.
            EngineerControlVisibility = IsQuanenoEngineerMode ? Visibility.Visible : Visibility.Collapsed;
            
            // Layout is applied last, after every child value has been filled in.
            LayoutChange();
        }

        /// <summary>
        /// Every call sets the same fixed layout: IR current and noise filter are always enabled
        /// and the variant's extra controls are always shown.
        /// </summary>
        protected override void LayoutChange()
        {
            IrCurrentVm.IsEnable = true;
            NoiseFilterVm.IsEnable = true;

            StartupTimeVm.LowTimeVisibility = System.Windows.Visibility.Visible;

            ExCkiSyncModeVm.ControlVisibility = System.Windows.Visibility.Visible;
            StartupClockVm.ControlVisibility = System.Windows.Visibility.Visible;
            ReadIoSourceVm.ControlVisibility = System.Windows.Visibility.Visible;
            Xtl32SpeedUpVm.ControlVisibility = Visibility.Visible;
            Timer0BorderVisibility = Visibility.Visible;
            TriggerLevelVm.ControlVisibility = Visibility.Visible;

            PwmOptionColumnVisibility = Visibility.Visible;
        }

        /// <summary>
        /// The child values must reach the mask ROM before base.Save, or the file would be written
        /// with the old settings.
        /// </summary>
        protected override void Save(string filePath)
        {
            _maskRom.ExCkiSyncMode = ExCkiSyncModeVm.ExCkiSyncMode;
            _maskRom.PowerOnClock = StartupClockVm.PowerOnClock;
            _maskRom.ReadIoSource = ReadIoSourceVm.ReadIoSource;
            _maskRom.Xtl32KSpeedUp = Xtl32SpeedUpVm.Xtl32SpeedUp;
            _maskRom.InputVoltageHighLevel = TriggerLevelVm.VIH;
            _maskRom.InputVoltageLowLevel = TriggerLevelVm.VIL;
            _maskRom.LXtalCurrentEnhance = LXtalCurrentEnhanceVm.LXtalCurrentEnhance;

            base.Save(filePath);
        }

        /// <summary>
        /// The low oscillator picks the Timer0 internal source label: LRC gives the I__LRC label,
        /// and any other mode gives the E__LXT label. The crystal-dependent options are then
        /// re-evaluated for the same oscillator.
        /// </summary>
        protected override void GetInternalTimerSourceText()
        {
            StartupClockVm.LowFreqText = GetLowFrequencyString(OscFrequencyVm.LowOsc);
            Timer0SourceVm.InternalSourceText = OscFrequencyVm.LowOsc == OscMode.LRC ? "I__LRC" : "E__LXT";
            Timer0SourceVm.ExCkiText = ExCki0Text;

            SetInstClockVisibility();
            SetXtlSpeedUpStatus();
            SetLXtalCurrentEnhanceStatus();
        }

        /// <summary>
        /// Refreshes the startup clock's high-frequency label from the current selection before the
        /// base handles its own LVR update.
        /// </summary>
        protected override void ChangeLvrVoltageStatus()
        {
            StartupClockVm.HighFreqText = GetHighFrequencyString(OscFrequencyVm.HighOsc);

            base.ChangeLvrVoltageStatus();
        }
            
        protected override void CustomLoadIoModel(IoModel model, NY8MicronPin pin, List<MicronPinFunction> functionList)
        {
            // Only the pin whose name matches PA.5 exactly, with case, has its sink option hidden;
            // other pins pass through unchanged.
            if (model.PinName == @"PA.5")
                model.SinkVisibility = System.Windows.Visibility.Collapsed;
        }

        private void SetXtlSpeedUpStatus()
        {
            // Speed-up is editable only with the SXT low oscillator. For example, switching from
            // SXT to LRC disables it and forces it Off, so Save never stores speed-up for a
            // non-SXT setting.
            Xtl32SpeedUpVm.IsEnable = OscFrequencyVm.LowOsc == OscMode.SXT;
            if (!Xtl32SpeedUpVm.IsEnable)
                Xtl32SpeedUpVm.Xtl32SpeedUp = OptionSwitch.Off;
        }

        private void SetLXtalCurrentEnhanceStatus()
        {
            // Same rule as the speed-up: editable only with SXT, otherwise reset to N2T.
            LXtalCurrentEnhanceVm.IsEnable = OscFrequencyVm.LowOsc == OscMode.SXT;
            if (!LXtalCurrentEnhanceVm.IsEnable)
                LXtalCurrentEnhanceVm.LXtalCurrentEnhance = LXtalCurrentEnhance.N2T;
        }

        private void SetExCkiSyncModeStatus()
        {
            // The sync mode is editable only when Timer0 counts the external clock input; any
            // other source disables it and forces it On.
            ExCkiSyncModeVm.IsEnable = Timer0SourceVm.Timer0Source == TimerSource.ExCki;
            if (!ExCkiSyncModeVm.IsEnable)
                ExCkiSyncModeVm.ExCkiSyncMode = OptionSwitch.On;
        }
    }
}
