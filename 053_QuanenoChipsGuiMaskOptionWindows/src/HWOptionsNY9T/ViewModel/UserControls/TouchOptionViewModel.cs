/*
 * Holds the touch-sensing options: sample time, frame rate, debounce, detection, wake-up key, slow
 * green mode, sensitivity, no-scan and hysteresis, plus their enable flags and texts. Each setter
 * skips equal values, stores the new one and raises a property notification. Some setters then
 * call owner-supplied actions after the notification, so a handler reads the new value.
 * SampleTime, FrameRate, DebounceTime and IsSlowGreenModeEnable all lead to
 * DetailTimeChangedAction, and WakeupKey leads to WakeupKeyChangedAction. TouchHysteresisEnable
 * also derives IsHysteresisEnable.
 */
using System;
using System.Windows;
using Quaneno.Core;
using GalaSoft.MvvmLight;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY9T.ViewModel.UserControls
{
    public class TouchOptionViewModel : ViewModelBase
    {
        private TouchSampelTime _sampleTime;
        public TouchSampelTime SampleTime
        {
            get => _sampleTime;
            set
            {
                if (_sampleTime == value)
                {
                    return;
                }
                _sampleTime = value;
                RaisePropertyChanged(nameof(SampleTime));
                // Both actions run on a sample-time change, SampleTimeChangedAction first. Neither
                // runs when the value is unchanged or when the action is unset.
                SampleTimeChangedAction?.Invoke();
                DetailTimeChangedAction?.Invoke();
            }
        }

        private string _frameRateHighText;
        public string FrameRateHighText
        {
            get => _frameRateHighText;
            set
            {
                if (_frameRateHighText == value)
                {
                    return;
                }
                _frameRateHighText = value;
                RaisePropertyChanged(nameof(FrameRateHighText));
            }
        }

        private string _frameRateLowText;
        public string FrameRateLowText
        {
            get => _frameRateLowText;
            set
            {
                if (_frameRateLowText == value)
                {
                    return;
                }
                _frameRateLowText = value;
                RaisePropertyChanged(nameof(FrameRateLowText));
            }
        }

        private TouchFrameRate _frameRate;
        public TouchFrameRate FrameRate
        {
            get => _frameRate;
            set
            {
                if (_frameRate == value)
                {
                    return;
                }
                _frameRate = value;
                RaisePropertyChanged(nameof(FrameRate));
                // A frame-rate change calls only DetailTimeChangedAction, not
                // SampleTimeChangedAction.
                DetailTimeChangedAction?.Invoke();
            }
        }

        private bool _frameRateEnable;
        /// <summary>
        /// Plain flag with no callback; setting it does not change FrameRate.
        /// </summary>
        public bool FrameRateEnable
        {
            get => _frameRateEnable;
            set
            {
                if (_frameRateEnable == value)
                {
                    return;
                }
                _frameRateEnable = value;
                RaisePropertyChanged(nameof(FrameRateEnable));
            }
        }

        private TouchDebounce _debounceTime;
        public TouchDebounce DebounceTime
        {
            get => _debounceTime;
            set
            {
                if (_debounceTime == value)
                {
                    return;
                }
                _debounceTime = value;
                RaisePropertyChanged(nameof(DebounceTime));
                // A debounce change calls DetailTimeChangedAction.
                DetailTimeChangedAction?.Invoke();
            }
        }

        /// <summary>
        /// Stored and notified only; unlike DebounceTime, it triggers no action.
        /// </summary>
        private TouchDebounce _defaultTime;
        public TouchDebounce DefaultTime
        {
            get => _defaultTime;
            set
            {
                if (_defaultTime == value)
                {
                    return;
                }
                _defaultTime = value;
                RaisePropertyChanged(nameof(DefaultTime));
            }
        }

        private bool _supportDebounceChoice;
        /// <summary>
        /// Plain flag; this class never reads it to restrict DebounceTime.
        /// </summary>
        public bool SupportDebounceChoice
        {
            get => _supportDebounceChoice;
            set
            {
                if (_supportDebounceChoice == value)
                {
                    return;
                }
                _supportDebounceChoice = value;
                RaisePropertyChanged(nameof(SupportDebounceChoice));
            }
        }

        private TouchDetectMode _detection;

        public TouchDetectMode Detection
        {
            get => _detection;
            set
            {
                if (_detection == value)
                {
                    return;
                }
                _detection = value;
                RaisePropertyChanged(nameof(Detection));
            }
        }

        private TouchWakeUpMode _wakeupKey;

        public TouchWakeUpMode WakeupKey
        {
            get => _wakeupKey;
            set
            {
                if (_wakeupKey == value)
                {
                    return;
                }
                _wakeupKey = value;
                RaisePropertyChanged(nameof(WakeupKey));
                // The only setter that calls WakeupKeyChangedAction.
                WakeupKeyChangedAction?.Invoke();
            }
        }


        /// <summary>
        /// A separate bool with no callback. It is not kept in step with IsSlowGreenModeEnable
        /// below.
        /// </summary>
        private bool _slowGreenModeStatus;
        public bool SlowGreenModeStatus
        {
            get => _slowGreenModeStatus;
            set
            {
                if (_slowGreenModeStatus == value)
                {
                    return;
                }
                _slowGreenModeStatus = value;
                RaisePropertyChanged(nameof(SlowGreenModeStatus));
            }
        }

        private OptionSwitch _isSlowGreenModeEnable;
        public OptionSwitch IsSlowGreenModeEnable
        {
            get => _isSlowGreenModeEnable;
            set
            {
                if (_isSlowGreenModeEnable == value)
                {
                    return;
                }
                _isSlowGreenModeEnable = value;
                RaisePropertyChanged(nameof(IsSlowGreenModeEnable));
                // This OptionSwitch form of slow green mode does call DetailTimeChangedAction.
                DetailTimeChangedAction?.Invoke();
            }
        }

        private TouchPalType _sensitivityType;

        public TouchPalType SensitivityType
        {
            get => _sensitivityType;
            set
            {
                if (_sensitivityType == value)
                {
                    return;
                }
                _sensitivityType = value;
                RaisePropertyChanged(nameof(SensitivityType));
            }
        }

        private bool _sensitivityTypeEnable;
        /// <summary>
        /// Plain flag; this class does not tie it to SensitivityType.
        /// </summary>
        public bool SensitivityTypeEnable
        {
            get => _sensitivityTypeEnable;
            set
            {
                if (_sensitivityTypeEnable == value)
                {
                    return;
                }

                _sensitivityTypeEnable = value;
                RaisePropertyChanged(nameof(SensitivityTypeEnable));
            }
        }


        private OptionSwitch _tpNoScanOption;
        public OptionSwitch TpNoScanOption
        {
            get => _tpNoScanOption;
            set
            {
                if (_tpNoScanOption == value)
                {
                    return;
                }
                _tpNoScanOption = value;
                RaisePropertyChanged(nameof(TpNoScanOption));
            }
        }


        /// <summary>
        /// Stored apart from TpNoScanOption, and neither setter updates the other.
        /// </summary>
        private bool _tpNoScanEnable;
        public bool TpNoScanEnable
        {
            get => _tpNoScanEnable;
            set
            {
                if (_tpNoScanEnable == value)
                {
                    return;
                }

                _tpNoScanEnable = value;
                RaisePropertyChanged(nameof(TpNoScanEnable));
            }
        }

        /// <summary>
        /// Only stored here; nothing in this class computes it from the timing options.
        /// </summary>
        private string _detailTimeString;
        public string DetailTimeString
        {
            get => _detailTimeString;
            set
            {
                if (_detailTimeString == value)
                {
                    return;
                }
                _detailTimeString = value;
                RaisePropertyChanged(nameof(DetailTimeString));
            }
        }

        private bool _isHysteresisEnable;
        public bool IsHysteresisEnable
        {
            get => _isHysteresisEnable;
            set
            {
                if (_isHysteresisEnable == value)
                {
                    return;
                }
                _isHysteresisEnable = value;
                RaisePropertyChanged(nameof(IsHysteresisEnable));
            }
        }

        private OptionSwitch _touchHysteresisEnable;
        public OptionSwitch TouchHysteresisEnable
        {
            get => _touchHysteresisEnable;
            set
            {
                if (_touchHysteresisEnable == value)
                {
                    return;
                }

                _touchHysteresisEnable = value;
                RaisePropertyChanged(nameof(TouchHysteresisEnable));

                // Derived after the notification: Enable gives true and any other switch value
                // gives false. IsHysteresisEnable can also be set directly, so the two can differ
                // until this switch changes again.
                IsHysteresisEnable = _touchHysteresisEnable == OptionSwitch.Enable;
            }
        }

        private TouchHysteresisMode _touchHysteresisMode;
        public TouchHysteresisMode TouchHysteresisMode
        {
            get => _touchHysteresisMode;
            set
            {
                if (value == _touchHysteresisMode)
                {
                    return;
                }
                _touchHysteresisMode = value;
                RaisePropertyChanged(nameof(TouchHysteresisMode));
            }
        }

        private Visibility _hysteresisVisibility;
        /// <summary>
        /// Stored and notified only; it is not derived from the hysteresis switch.
        /// </summary>
        public Visibility HysteresisVisibility
        {
            get => _hysteresisVisibility;
            set
            {
                if (value == _hysteresisVisibility)
                {
                    return;
                }
                _hysteresisVisibility = value;
                RaisePropertyChanged(nameof(HysteresisVisibility));
            }
        }

        /// <summary>
        /// All three actions are optional. The setters invoke them with ?., so a null action means
        /// nothing reacts.
        /// </summary>
        public System.Action SampleTimeChangedAction { get; set; }
        public System.Action DetailTimeChangedAction { get; set; }

        public System.Action WakeupKeyChangedAction { get; set; }
    }
}
