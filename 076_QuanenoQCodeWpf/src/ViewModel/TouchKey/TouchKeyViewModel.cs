/*
 * Holds the touch-key settings for a chip with a given number of touch keys and keeps the
 * dependent values consistent as settings change. The key count, fixed at construction, decides
 * whether detection and frame-time selection are enabled and, at 16 or more keys, pins the frame
 * time to the 16 entry. Setting the sample time swaps the offered frame-time group, after which
 * FixFrameTime moves FrameTime back into that group. Changing frame time, debounce or slow green
 * mode recomputes DebounceTime and DetectTime along with their localized messages. Enable flags
 * for calibration reset linked values to defaults, and the wakeup key controls the slow green mode
 * options.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalaSoft.MvvmLight;
using Quaneno.QCode.Core;

namespace Quaneno.QCode.Wpf.ViewModel.TouchKey
{
    class TouchKeyViewModel : ViewModelBase
    {
        private bool _enableAutoCalibrate;
        private bool _enableEnforceCalibrate;
        private bool _softwareReset;
        private FrameTime _frameTime;
        private SampleTime _sampleTime;
        private FrameTimeViewModel[] _frameTimes;
        private Debounce _debounce;
        private bool _enableWakeupKey;
        private bool _enableFrameTime;
        private WakeupKey _wakeupKey;
        private bool _enableDetection;
        private Detection _detection;
        private bool _enableSlowGreenMode;
        private SlowGreenMode _slowGreenMode;
        private int _debounceTime;
        private int _detectTime;
        private bool _enableHysteresisLevel;
        private HysteresisLevel _hysteresisLevel;
        /// <summary>
        /// With a single key, detection is disabled; with 16 or more keys, frame-time choice is
        /// disabled. FrameTimes stays null until SampleTime or FrameTimes is assigned, so
        /// FixFrameTime is never reached before a group exists.
        /// </summary>
        public TouchKeyViewModel(int touchKeyCount)
        {
            this.TouchKeyCount = touchKeyCount;
            this.EnableDetection = this.TouchKeyCount > 1;
            this.EnableFrameTime = this.TouchKeyCount < 16;

            // The two groups share the middle static entry: group 1 offers 8 and 16, group 2
            // offers 16 and 32, which is why pinning to the 16 entry always stays inside the
            // current group.
            this._frametimeGroup1 = new FrameTimeViewModel[] {
                _frametimeVMs[0],_frametimeVMs[1]
            };

            this._frametimeGroup2 = new FrameTimeViewModel[] {
                _frametimeVMs[1],_frametimeVMs[2]
            };

            // The auto list is 0.5, 1, 2, 3 followed by 4 to 60 in steps of 4, 19 values in all;
            // the enforce list starts at 4 with the same fifteen steps.
            List<double> autoCalibrateTimes = new List<double>(new double[] { 0.5, 1, 2, 3 });
            List<double> enforceCalibrateTimes = new List<double>();

            for (int i = 4; i <= 60; i += 4)
            {
                autoCalibrateTimes.Add(i);
                enforceCalibrateTimes.Add(i);
            }
            this.AutoCalibrateTimes = autoCalibrateTimes.ToArray();
            // The enforce list continues from 64 to 120 in steps of 8, adding eight values for 23
            // in all, so the default 120 is its last entry.
            for (int i = 64; i <= 120; i += 8)
            {
                enforceCalibrateTimes.Add(i);
            }
            this.EnforceCalibrateTimes = enforceCalibrateTimes.ToArray();
        }

        /// <summary>
        /// Fixed for the lifetime of the instance; it gates detection, frame-time choice, the
        /// frame-time pin and the extra frame in DetectTime.
        /// </summary>
        int TouchKeyCount { get; }
        FrameTimeViewModel[] _frametimeGroup1 { get; }
        FrameTimeViewModel[] _frametimeGroup2 { get; }
        /// <summary>
        /// These starting values match the defaults below and are members of the lists built by the
        /// constructor, so the setters' Contains checks hold from the start.
        /// </summary>
        double _autoCalibrateTime = 4;
        double _enforceCalibrateTime = 120;
        /// <summary>
        /// Static, so every instance and both groups share the same three objects; FixFrameTime
        /// compares their Value against FrameTime, and index 1 is the 16 entry used as the pin.
        /// </summary>
        static FrameTimeViewModel[] _frametimeVMs { get; } = new FrameTimeViewModel[] {
            new FrameTimeViewModel(){ Title="8", Value=FrameTime.T8,SingleUnit=8 },
            new FrameTimeViewModel(){ Title="16", Value=FrameTime.T16,SingleUnit=16 },
            new FrameTimeViewModel(){ Title="32", Value=FrameTime.T32,SingleUnit=32 ,ForegroundColor=System.Windows.Media.Brushes.Blue},
        };

        static int DefaultAutoCalibrateTime { get => 4; }
        static int DefaultEnforceCalibrateTime { get => 120; }
        static bool DefaultSoftwareReset { get => true; }

        public double[] AutoCalibrateTimes { get; }
        public double AutoCalibrateTime
        {
            get => this._autoCalibrateTime;
            set
            {
                // Values not in AutoCalibrateTimes are dropped without notice, for example 5 is
                // ignored while 4 or 8 is stored; the match uses exact double equality.
                if (this._autoCalibrateTime != value && this.AutoCalibrateTimes.Contains(value))
                {
                    this._autoCalibrateTime = value;
                    this.RaisePropertyChanged(nameof(this.AutoCalibrateTime));
                }
            }
        }
        public double[] EnforceCalibrateTimes { get; }
        public double EnforceCalibrateTime
        {
            get => this._enforceCalibrateTime;
            set
            {
                // As with the auto time, only members of EnforceCalibrateTimes are stored, so 100
                // is ignored while 96 or 104 is kept.
                if (this._enforceCalibrateTime != value && this.EnforceCalibrateTimes.Contains(value))
                {
                    this._enforceCalibrateTime = value;
                    this.RaisePropertyChanged(nameof(this.EnforceCalibrateTime));
                }
            }
        }

        public bool EnableAutoCalibrate
        {
            get => this._enableAutoCalibrate;
            set
            {
                if (this._enableAutoCalibrate != value)
                {
                    this._enableAutoCalibrate = value;
                    // Turning the option on resets the time to the default 4 and raises its change
                    // before the flag's own; turning it off leaves the last chosen time in place.
                    if (this._enableAutoCalibrate)
                    {
                        this.AutoCalibrateTime = DefaultAutoCalibrateTime;
                    }
                    this.RaisePropertyChanged(nameof(this.EnableAutoCalibrate));
                }
            }
        }
        public bool EnableEnforceCalibrate
        {
            get => this._enableEnforceCalibrate;
            set
            {
                if (this._enableEnforceCalibrate != value)
                {
                    this._enableEnforceCalibrate = value;
                    // Enabling resets the time to 120 and turns software reset on; disabling
                    // forces software reset off but keeps the last chosen time.
                    if (this._enableEnforceCalibrate)
                    {
                        this.EnforceCalibrateTime = DefaultEnforceCalibrateTime;
                        this.SoftwareReset = DefaultSoftwareReset;
                    }
                    else
                    {
                        this.SoftwareReset = false;
                    }
                    this.RaisePropertyChanged(nameof(this.EnableEnforceCalibrate));
                }
            }
        }
        public bool SoftwareReset
        {
            get => this._softwareReset;
            set
            {
                if (this._softwareReset != value)
                {
                    this._softwareReset = value;
                    this.RaisePropertyChanged(nameof(this.SoftwareReset));
                }
            }
        }

        public FrameTime FrameTime
        {
            get => this._frameTime;
            set
            {
                if (this._frameTime != value)
                {
                    this._frameTime = value;
                    this.RaisePropertyChanged(nameof(this.FrameTime));

                    // Both derived times are products with the frame time's underlying integer, so
                    // they must be recomputed on every frame-time change.
                    this.CalculateDebounceTime();
                    this.CalculateDetectTime();
                }
            }
        }
        public SampleTime SampleTime
        {
            get => this._sampleTime;
            set
            {
                if (this._sampleTime != value)
                {
                    this._sampleTime = value;
                    this.RaisePropertyChanged(nameof(this.SampleTime));

                    //Fix 50Hz or 60Hz.
                    if (this._sampleTime == SampleTime.S1_50HZ)
                    {
                        // The 50 Hz sample time offers 8 and 16; every other sample time offers 16
                        // and 32. The FrameTimes setter already fixes FrameTime when the group
                        // changes, and the call below covers the case where the group stays the
                        // same.
                        this.FrameTimes = this._frametimeGroup1;
                    }
                    else
                    {
                        this.FrameTimes = this._frametimeGroup2;
                    }
                    //Make FrameTime is available in FrameTimes.
                    this.FixFrameTime();
                }
            }
        }
        /// <summary>
        /// Keeps FrameTime within the current FrameTimes. With 16 or more keys it is pinned to the
        /// 16 entry, which both groups hold. Otherwise the current value is kept if
        /// present, or the first entry is taken. FrameTimes must be set and hold at least two
        /// entries before this runs.
        /// </summary>
        void FixFrameTime()
        {
            if (this.TouchKeyCount >= 16)
            {
                this.FrameTime = _frametimeVMs[1].Value;
            }
            else
            {
                foreach (var item in this.FrameTimes)
                {
                    if (item.Value == this.FrameTime)
                    {
                        return;
                    }
                }
                // Reached when the current value is not offered, for example T32 after switching
                // to group 1, which falls back to T8; going through the FrameTime setter also
                // recomputes both derived times.
                this.FrameTime = this.FrameTimes[0].Value;
            }
        }
        public FrameTimeViewModel[] FrameTimes
        {
            get => this._frameTimes;
            set
            {
                // Arrays are compared by reference, so assigning the same group again neither
                // raises a change nor re-runs FixFrameTime.
                if (this._frameTimes != value)
                {
                    this._frameTimes = value;
                    this.RaisePropertyChanged(nameof(this.FrameTimes));

                    //Make FrameTime is available in FrameTimes.
                    this.FixFrameTime();
                }
            }
        }

        public Debounce Debounce
        {
            get => this._debounce;
            set
            {
                if (this._debounce != value)
                {
                    this._debounce = value;
                    this.RaisePropertyChanged(nameof(this.Debounce));

                    this.CalculateDebounceTime();
                    this.CalculateDetectTime();
                }
            }
        }
        public bool EnableWakeupKey
        {
            get => this._enableWakeupKey;
            set
            {
                if (this._enableWakeupKey != value)
                {
                    this._enableWakeupKey = value;
                    this.RaisePropertyChanged(nameof(this.EnableWakeupKey));
                }
            }
        }
        public bool EnableFrameTime
        {
            get => this._enableFrameTime;
            set
            {
                if (this._enableFrameTime != value)
                {
                    this._enableFrameTime = value;
                    this.RaisePropertyChanged(nameof(this.EnableFrameTime));
                }
            }
        }
        public WakeupKey WakeupKey
        {
            get => this._wakeupKey;
            set
            {
                // WAKEUP_DISABLE is never stored; it maps to WAKEUP_1, and the disabled state is
                // carried by EnableWakeupKey instead.
                WakeupKey newWakeupKey = value;
                if (newWakeupKey == WakeupKey.WAKEUP_DISABLE)
                {
                    newWakeupKey = WakeupKey.WAKEUP_1;
                }
                if (this._wakeupKey != newWakeupKey)
                {
                    this._wakeupKey = newWakeupKey;
                    this.RaisePropertyChanged(nameof(this.WakeupKey));

                    // Only when slow green mode is supported: WAKEUP_1 forces slow green mode off,
                    // and only WAKEUP_2 leaves its option enabled, while any other key disables
                    // the option.
                    if (this.SupportSlowGreenMode)
                    {
                        if (this._wakeupKey == WakeupKey.WAKEUP_1)
                        {
                            this.SlowGreenMode = SlowGreenMode.DISABLE;
                        }
                        this.EnableSlowGreenMode = this._wakeupKey == WakeupKey.WAKEUP_2;
                    }
                }
                // Runs even when the stored key did not change, so choosing disable while WAKEUP_1
                // is stored still clears EnableWakeupKey.
                this.EnableWakeupKey = value != WakeupKey.WAKEUP_DISABLE;
            }
        }
        public bool EnableDetection
        {
            get => this._enableDetection;
            set
            {
                if (this._enableDetection != value)
                {
                    this._enableDetection = value;
                    this.RaisePropertyChanged(nameof(this.EnableDetection));
                }
            }
        }
        public Detection Detection
        {
            get => this._detection;
            set
            {
                if (this._detection != value)
                {
                    this._detection = value;
                    this.RaisePropertyChanged(nameof(this.Detection));
                }
            }
        }

        #region Extension bits

        public bool EnableSlowGreenMode
        {
            get => this._enableSlowGreenMode;
            set
            {
                if (this._enableSlowGreenMode != value)
                {
                    this._enableSlowGreenMode = value;
                    this.RaisePropertyChanged(nameof(this.EnableSlowGreenMode));
                }
            }
        }
        /// <summary>
        /// Changing support also sets EnableSlowGreenMode to the same value, which overrides
        /// whatever the wakeup key last set; support starts as true.
        /// </summary>
        public bool SupportSlowGreenMode
        {
            get => this._supportSlowGreenMode;
            set
            {
                if (this._supportSlowGreenMode != value)
                {
                    this._supportSlowGreenMode = value;
                    this.EnableSlowGreenMode = value;
                    this.RaisePropertyChanged(nameof(this.SupportSlowGreenMode));
                }
            }
        }
        bool _supportSlowGreenMode = true;
        public SlowGreenMode SlowGreenMode
        {
            get => this._slowGreenMode;
            set
            {
                if (this._slowGreenMode != value)
                {
                    this._slowGreenMode = value;
                    this.RaisePropertyChanged(nameof(this.SlowGreenMode));
                    // Only DetectTime depends on slow green mode; DebounceTime does not.
                    this.CalculateDetectTime();
                }
            }
        }
        #endregion

        /// <summary>
        /// Built on each read from the current DebounceTime; the DebounceTime setter raises this
        /// property's change so bindings refresh.
        /// </summary>
        public string DebounceTimeMessage => MessageService.GetMessage(MessageId.Debounce, this.DebounceTime);
        public int DebounceTime
        {
            get => this._debounceTime;
            set
            {
                if (this._debounceTime != value)
                {
                    this._debounceTime = value;
                    this.RaisePropertyChanged(nameof(this.DebounceTime));
                    this.RaisePropertyChanged(nameof(this.DebounceTimeMessage));
                }
            }
        }
        void CalculateDebounceTime()
        {
            // The product of the two enums' underlying integers; while either is still at its zero
            // default, the result is 0.
            this.DebounceTime = (int)this.Debounce * (int)this.FrameTime;
        }
        public string DetectTimeMessage => MessageService.GetMessage(MessageId.DetectTime, this.DetectTime);
        public int DetectTime
        {
            get => this._detectTime;
            set
            {
                if (this._detectTime != value)
                {
                    this._detectTime = value;
                    this.RaisePropertyChanged(nameof(this.DetectTime));
                    this.RaisePropertyChanged(nameof(this.DetectTimeMessage));
                }
            }
        }
        void CalculateDetectTime()
        {
            // The extra frame applies only with 8 or more keys and FREQ_50_60. With d the debounce
            // integer and f the frame-time integer, the result is (d+4)*f, otherwise (d+3)*f; for
            // example d=2 and f=16 give 96 versus 80.
            if (this.TouchKeyCount >= 8 && this.SlowGreenMode == Core.SlowGreenMode.FREQ_50_60)
            {
                this.DetectTime = ((int)this.Debounce + 4) * (int)this.FrameTime;
            }
            else
            {
                this.DetectTime = ((int)this.Debounce + 3) * (int)this.FrameTime;
            }
        }

        public bool EnableHysteresisLevel
        {
            get => this._enableHysteresisLevel;
            set
            {
                if (this._enableHysteresisLevel != value)
                {
                    this._enableHysteresisLevel = value;
                    this.RaisePropertyChanged(nameof(this.EnableHysteresisLevel));
                }
            }
        }

        public HysteresisLevel HysteresisLevel
        {
            get => this._hysteresisLevel;
            set
            {
                if (this._hysteresisLevel != value)
                {
                    this._hysteresisLevel = value;
                    this.RaisePropertyChanged(nameof(this.HysteresisLevel));
                }
            }
        }


    }
}
