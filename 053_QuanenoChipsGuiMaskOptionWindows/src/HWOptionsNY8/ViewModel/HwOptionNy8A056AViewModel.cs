/*
 * Builds the mask-option editor state for one chip variant on top of the shared NY8 editor base,
 * adding pull-high resistors for PA and PB, external clock sync, power-on clock, read-IO source,
 * 16-bit timer and 32K crystal speed-up controls. Load reads these values from the mask ROM after
 * the base has loaded, wires change callbacks, and ends with LayoutChange to show the controls.
 * While editing, the overridden oscillator and LVR hooks keep labels and dependent options in
 * step. Save copies every control back into the ROM before handing over to the base save.
 */
using System.Collections.Generic;
using System.Windows;
using Quaneno.Chips.Gui.Microns;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.Model;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel.UserControls;
using Quaneno.Core;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel
{
    /// <summary>
    /// Subclasses override Load, Save, LayoutChange and the oscillator hooks, and usually call
    /// these versions through base.
    /// </summary>
    public class HwOptionNy8A056AViewModel:HwOptionNy8ViewModelBase
    {
        public HwOptionNy8A056AViewModel(IMicronMaskRom maskRom, MaskOptionWindowConfig config,bool isEngineerMode = false, bool isQuanenoEngineerMode = false)
            : base(maskRom, config, isEngineerMode, isQuanenoEngineerMode)
        {
        }

        public PullHighResistorViewModel PaPullHighVm
        {
            get { return _paPullHighVm; }
        }

        public PullHighResistorViewModel PbPullHighVm
        {
            get { return _pbPullHighVm; }
        }

        public ExCkiSyncModeViewModel ExCkiSyncModeVm
        {
            get { return _exCkiSyncModeVm; }
        }

        public PowerOnClockViewModel PowerOnClockVm
        {
            get { return _powerOnClockVm; }
        }

        public ReadIoSourceViewModel ReadIoSourceVm
        {
            get { return _readIoSourceVm; }
        }

        public Timer16BitModeViewModel Timer16BitModeVm
        {
            get { return _timer16BitModeVm; }
        }

        public Xtl32SpeedUpViewModel Xtl32SpeedUpVm
        {
            get { return _xtl32SpeedUpVm; }
        }

        /// <summary>
        /// The setter skips equal values, so the view gets a change notice only on a real change.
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

        /// <summary>
        /// The ROM is cast before base.Load runs, so a ROM of any other type fails here before
        /// anything is loaded.
        /// </summary>
        protected override void Load(string filePath)
        {
            var ny8MaskRom = (NY8MaskRom)_maskRom;
            base.Load(filePath);
            // Runs after base.Load so it reads the Timer0 source as loaded, then hooks the same
            // check so each later source change re-runs it.
            SetExCkiSyncModeStatus();
            Timer0SourceVm.Timer0SourceChangedAction = SetExCkiSyncModeStatus;

            // Assigned after SetExCkiSyncModeStatus, so the stored mode replaces the Enable that
            // the check forces while the control is disabled.
            ExCkiSyncModeVm.ExCkiSyncMode = ny8MaskRom.ExCkiSyncMode;
            ExCkiSyncModeVm.ExCkiHeader = ExCki0Header;

            PowerOnClockVm.PowerOnClock = ny8MaskRom.PowerOnClock;
            PowerOnClockVm.HighFreqText = GetHighFrequencyString(ny8MaskRom.HighOsc);
            PowerOnClockVm.LowFreqText = GetLowFrequencyString(ny8MaskRom.LowOsc);

            ReadIoSourceVm.ReadIoSource = ny8MaskRom.ReadIoSource;

            Timer16BitModeVm.HeaderText = Bit16TimerText;
            Timer16BitModeVm.Timer16BitMode = ny8MaskRom.Timer16BitMode;
            Timer16BitModeVm.IsEnabled = true;

            Xtl32SpeedUpVm.Xtl32SpeedUp = ny8MaskRom.Xtl32KSpeedUp;

            PullHighR tmpR;
            // PA and PB keep their control default when the ROM has no entry for that port, and
            // the header text is set either way.
            if (ny8MaskRom.PinsPhr.TryGetValue(MicronPort.PA, out tmpR))
            {
                PaPullHighVm.PullHighStrength = tmpR;
            }
            PaPullHighVm.GroupHeaderText = PaPullHighStrengthText;

            if (ny8MaskRom.PinsPhr.TryGetValue(MicronPort.PB, out tmpR))
            {
                PbPullHighVm.PullHighStrength = tmpR;
            }
            PbPullHighVm.GroupHeaderText = PbPullHighStrengthText;

            // Called last, once every control holds its loaded value.
            LayoutChange();
        }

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
        }

        /// <summary>
        /// Entry 9 of IoModelGroup may choose its sink type only while IR current is Small. Any
        /// other IR current forces that entry to Large and locks it.
        /// </summary>
        protected override void IrCurrentChanged()
        {
            if (IrCurrentVm.IrCurrent == PwmCurrent.Small)
            {
                IoModelGroup[9].IsSinkEnable = true;
            }
            else
            {
                IoModelGroup[9].SinkType = SinkType.Large;
                IoModelGroup[9].IsSinkEnable = false;
            }
        }

        protected override void Save(string filePath)
        {
            // Each port entry is removed before it is added, so Add never meets a key already
            // present.
            _maskRom.PinsPhr.Remove(MicronPort.PA);
            _maskRom.PinsPhr.Add(MicronPort.PA, PaPullHighVm.PullHighStrength);

            _maskRom.PinsPhr.Remove(MicronPort.PB);
            _maskRom.PinsPhr.Add(MicronPort.PB, PbPullHighVm.PullHighStrength);

            // These are written before base.Save, so they are in place when it runs.
            _maskRom.ExCkiSyncMode = ExCkiSyncModeVm.ExCkiSyncMode;
            _maskRom.PowerOnClock = PowerOnClockVm.PowerOnClock;
            _maskRom.ReadIoSource = ReadIoSourceVm.ReadIoSource;
            _maskRom.Timer16BitMode = Timer16BitModeVm.Timer16BitMode;
            _maskRom.Xtl32KSpeedUp = Xtl32SpeedUpVm.Xtl32SpeedUp;
            base.Save(filePath);
        }

        /// <summary>
        /// Refreshes everything that depends on the low oscillator: the power-on low-frequency
        /// text, the Timer0 internal source label (one label for OSC_LIC, the other for any other
        /// mode), instruction-clock visibility and the crystal speed-up option.
        /// </summary>
        protected override void GetInternalTimerSourceText()
        {
            PowerOnClockVm.LowFreqText = GetLowFrequencyString(OscFrequencyVm.LowOsc);
            Timer0SourceVm.InternalSourceText = OscFrequencyVm.LowOsc == OscMode.OSC_LIC ? "I__LRC" : "E__LXT";
            Timer0SourceVm.ExCkiText = ExCki0Text;
            SetInstClockVisibility();
            SetXtlSpeedUpStatus();
        }

        /// <summary>
        /// The high-frequency text is refreshed before the base LVR update.
        /// </summary>
        protected override void ChangeLvrVoltageStatus()
        {
            PowerOnClockVm.HighFreqText = GetHighFrequencyString(OscFrequencyVm.HighOsc);
            base.ChangeLvrVoltageStatus();
        }

        /// <summary>
        /// Speed-up can be edited only with the OSC_Xtl low oscillator. Under any other oscillator
        /// it is reset to Disable, so Save never writes an enabled value for an option the user
        /// could not change.
        /// </summary>
        private void SetXtlSpeedUpStatus()
        {
            Xtl32SpeedUpVm.IsEnable = OscFrequencyVm.LowOsc == OscMode.OSC_Xtl;

            if (!Xtl32SpeedUpVm.IsEnable)
            {
                Xtl32SpeedUpVm.Xtl32SpeedUp = OptionSwitch.Disable;
            }
        }

        /// <summary>
        /// Sync mode can be edited only while Timer0 counts from ExCki. Otherwise it is reset to
        /// Enable.
        /// </summary>
        private void SetExCkiSyncModeStatus()
        {
            ExCkiSyncModeVm.IsEnable = Timer0SourceVm.Timer0Source == TimerSource.ExCki;

            if (!ExCkiSyncModeVm.IsEnable)
            {
                ExCkiSyncModeVm.ExCkiSyncMode = OptionSwitch.Enable;
            }
        }

        private const string ExCki0Text = "EX__CKI0";
        private const string PaPullHighStrengthText = "PA Pull-High Resistor";
        private const string PbPullHighStrengthText = "PB Pull-High Resistor";
        private const string ExCki0Header = "EX__CKI0 to Inst. Clock";
        private const string Bit16TimerText = "16-bit Timer";
        private const int Pb1Index = 9;

        private Visibility _timer0BorderVisibility;

        private Visibility _timer0SourceVisibility;

        /// <summary>
        /// Each sub view model is created once per instance, and the getters return these same
        /// objects, so Load, the hooks and Save all work on one shared state.
        /// </summary>
        private readonly PullHighResistorViewModel _paPullHighVm = new PullHighResistorViewModel();

        private readonly PullHighResistorViewModel _pbPullHighVm = new PullHighResistorViewModel();

        private readonly ExCkiSyncModeViewModel _exCkiSyncModeVm = new ExCkiSyncModeViewModel();

        private readonly PowerOnClockViewModel _powerOnClockVm = new PowerOnClockViewModel();

        private readonly ReadIoSourceViewModel _readIoSourceVm = new ReadIoSourceViewModel();

        private readonly Timer16BitModeViewModel _timer16BitModeVm = new Timer16BitModeViewModel();

        private readonly Xtl32SpeedUpViewModel _xtl32SpeedUpVm = new Xtl32SpeedUpViewModel();
    }
}
