/*
 * Holds the bindable state of one pin row in a hardware-option editor: its name, IO function,
 * input mode, text labels, enable flags, per-function visibilities and a background brush. Each
 * guarded setter returns early on an equal value; otherwise it stores the value and raises
 * PropertyChanged through the MvvmLight base, so bound controls refresh only on real changes.
 * Setting IoType starts a chain of updates: it recomputes CanFloating, may move InputType from
 * Floating to Pull, resets the segment flags and then runs the owner's callbacks. The owner
 * supplies the three callback delegates and sets NeedSync and IsOtpBody, which the IoType setter
 * reads at the moment the type changes.
 */
using System;
using System.Windows.Media;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsTELTENIX.ViewModel;
using Quaneno.Core;
using GalaSoft.MvvmLight;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsTELTENIX.Model
{
    /// <summary>
    /// Derives from ViewModelBase so that RaisePropertyChanged is available and a view can bind
    /// directly to each pin row.
    /// </summary>
    public class IoModel : ViewModelBase
    {
        public string PinName
        {
            get => _pinName;
            set
            {
                // An equal value returns before anything else runs, so assigning the same value
                // again raises no notification and fires no callback.
                if (_pinName == value)
                    return;

                _pinName = value;
                RaisePropertyChanged(nameof(PinName));
            }
        }

        public IoType IoType
        {
            get => _ioType;
            set
            {
                if (_ioType == value)
                    return;

                // The previous type is kept before the field is overwritten because
                // IoTypeChangedAction is given the old type, not the new one.
                var oldIoType = _ioType;
                // This is true when the pin enters or leaves Nfc. For example, Nfc to Interrupt
                // gives true, but Interrupt to Reset gives false, and in that case the NFC
                // callback is skipped.
                var isHasNfc = _ioType == IoType.Nfc || value == IoType.Nfc;
                _ioType = value;
                RaisePropertyChanged(nameof(IoType));
                // Floating input is allowed only for Interrupt or Reset, and never when IsOtpBody
                // is true. For example, Reset with IsOtpBody false gives true, and Reset with
                // IsOtpBody true gives false. IsOtpBody is read only here, so changing it later
                // has no effect until the next type change.
                CanFloating = !IsOtpBody && (_ioType == IoType.Interrupt || _ioType == IoType.Reset);

                // When floating is no longer allowed, the mode is moved to Pull through the
                // InputType setter. That raises its notification and runs InputTypeChangedAction
                // before IoTypeChangedAction below.
                if (!CanFloating && InputType == MicronPinInputType.Floating)
                    InputType = MicronPinInputType.Pull;

                IsSegment = _ioType == IoType.Segment;
                // Every type change sets SegmentEnable to true, whatever the new type is.
                // IsSegment, by contrast, follows the type.
                SegmentEnable = true;

                // The owner is told about the change only when NeedSync is true. It receives the
                // pin name and the old type, and it can read the new type from IoType.
                if (IoTypeChangedAction != null && NeedSync)
                    IoTypeChangedAction(PinName, oldIoType);

                // The NFC callback runs last, after any IoType callback, and only when Nfc was
                // involved on either side of the change.
                if (isHasNfc)
                    NFCEnableChangedAction?.Invoke();
            }
        }

        public MicronPinInputType InputType
        {
            get => _inputType;
            set
            {
                if (_inputType == value)
                    return;

                _inputType = value;
                RaisePropertyChanged(nameof(InputType));
                // The callback runs after the notification and receives only the pin name. This
                // setter is also reached from the IoType setter when Floating is replaced by Pull.
                InputTypeChangedAction?.Invoke(PinName);
            }
        }

        /// <summary>
        /// This property is public and can be set from outside, but the IoType setter overwrites it
        /// on every real type change.
        /// </summary>
        public bool CanFloating
        {
            get => _canFloating;
            set
            {
                if (_canFloating == value)
                    return;

                _canFloating = value;
                RaisePropertyChanged(nameof(CanFloating));
            }
        }

        public bool IsPullLowResistorEnable
        {
            get => _isPullLowResistorEnable;
            set
            {
                if (_isPullLowResistorEnable == value)
                    return;

                _isPullLowResistorEnable = value;
                RaisePropertyChanged(nameof(IsPullLowResistorEnable));
            }
        }

        public string KeyStrobeText
        {
            get => _keyStrobeText;
            set
            {
                if (_keyStrobeText == value)
                    return;

                _keyStrobeText = value;
                RaisePropertyChanged(nameof(KeyStrobeText));
            }
        }

        public string SegmentText
        {
            get => _segmentText;
            set
            {
                if (_segmentText == value)
                    return;

                _segmentText = value;
                RaisePropertyChanged(nameof(SegmentText));
            }
        }

        public bool IsSegment
        {
            get => _isSegment;
            set
            {
                if (_isSegment == value)
                    return;

                _isSegment = value;
                RaisePropertyChanged(nameof(IsSegment));
            }
        }

        public bool SegmentEnable
        {
            get => _segmentEnable;
            set
            {
                if (_segmentEnable == value)
                    return;

                _segmentEnable = value;
                RaisePropertyChanged(nameof(SegmentEnable));
            }
        }

        public string RfcText
        {
            get => _rfcText;
            set
            {
                if (_rfcText == value)
                    return;

                _rfcText = value;
                RaisePropertyChanged(nameof(RfcText));
            }
        }

        public string AdcText
        {
            get => _adcText;
            set
            {
                if (_adcText == value)
                    return;

                _adcText = value;
                RaisePropertyChanged(nameof(AdcText));
            }
        }

        public bool IsNFCEnable
        {
            get => _isNFCEnable;
            set
            {
                if (_isNFCEnable == value)
                    return;

                _isNFCEnable = value;
                RaisePropertyChanged(nameof(IsNFCEnable));
            }
        }

        public bool IsBuzzerEnabled
        {
            get => _isBuzzerEnabled;
            set
            {
                if (_isBuzzerEnabled == value)
                    return;

                _isBuzzerEnabled = value;
                RaisePropertyChanged(nameof(IsBuzzerEnabled));
            }
        }

        public bool IsBuzzerBarEnabled
        {
            get => _isBuzzerBarEnabled;
            set
            {
                if (_isBuzzerBarEnabled == value)
                    return;

                _isBuzzerBarEnabled = value;
                RaisePropertyChanged(nameof(IsBuzzerBarEnabled));
            }
        }

        /// <summary>
        /// A plain auto-property with no notification. It defaults to false, so IoTypeChangedAction
        /// is suppressed until the owner sets it to true.
        /// </summary>
        public bool NeedSync { get; set; }

        /// <summary>
        /// Changing this raises no notification and does not recompute CanFloating. It only affects
        /// the next IoType change.
        /// </summary>
        public bool IsOtpBody { get; set; }

        /// <summary>
        /// Visibility.Visible is the enum's default value, so this property and the visibility
        /// properties below it start as Visible until they are assigned.
        /// </summary>
        public System.Windows.Visibility XinXoutVisibility
        {
            get => _xinXoutVisibility;
            set
            {
                if (_xinXoutVisibility == value)
                    return;

                _xinXoutVisibility = value;
                RaisePropertyChanged(nameof(XinXoutVisibility));
            }
        }

        public System.Windows.Visibility InterruptVisibility
        {
            get => _interruptVisibility;
            set
            {
                if (_interruptVisibility == value)
                    return;

                _interruptVisibility = value;
                RaisePropertyChanged(nameof(InterruptVisibility));
            }
        }

        public System.Windows.Visibility ResetVisibility
        {
            get => _resetVisibility;
            set
            {
                if (_resetVisibility == value)
                    return;

                _resetVisibility = value;
                RaisePropertyChanged(nameof(ResetVisibility));
            }
        }

        public System.Windows.Visibility RfcVisibility
        {
            get => _rfcVisibility;
            set
            {
                if (_rfcVisibility == value)
                    return;

                _rfcVisibility = value;
                RaisePropertyChanged(nameof(RfcVisibility));
            }
        }

        public System.Windows.Visibility AdcVisibility
        {
            get => _adcVisibility;
            set
            {
                if (_adcVisibility == value)
                    return;

                _adcVisibility = value;
                RaisePropertyChanged(nameof(AdcVisibility));
            }
        }

        public System.Windows.Visibility PwmVisibility
        {
            get => _pwmVisibility;
            set
            {
                if (_pwmVisibility == value)
                    return;

                _pwmVisibility = value;
                RaisePropertyChanged(nameof(PwmVisibility));
            }
        }

        public System.Windows.Visibility PwmDacVisibility
        {
            get => _pwmDacVisibility;
            set
            {
                if (_pwmDacVisibility == value)
                    return;

                _pwmDacVisibility = value;
                RaisePropertyChanged(nameof(PwmDacVisibility));
            }
        }

        public System.Windows.Visibility BuzzerVisibility
        {
            get => _buzzerVisibility;
            set
            {
                if (_buzzerVisibility == value)
                    return;

                _buzzerVisibility = value;
                RaisePropertyChanged(nameof(BuzzerVisibility));
            }
        }

        public System.Windows.Visibility BuzzerBarVisibility
        {
            get => _buzzerBarVisibility;
            set
            {
                if (_buzzerBarVisibility == value)
                    return;

                _buzzerBarVisibility = value;
                RaisePropertyChanged(nameof(BuzzerBarVisibility));
            }
        }

        public System.Windows.Visibility NFCVisibility
        {
            get => _nFCVisibility;
            set
            {
                if (_nFCVisibility == value)
                    return;

                _nFCVisibility = value;
                RaisePropertyChanged(nameof(NFCVisibility));
            }
        }

        public System.Windows.Visibility NFCMonitorVisibility
        {
            get => _nFCMonitorVisibility;
            set
            {
                if (_nFCMonitorVisibility == value)
                    return;

                _nFCMonitorVisibility = value;
                RaisePropertyChanged(nameof(NFCMonitorVisibility));
            }
        }

        public System.Windows.Visibility ElBacklightVisibility
        {
            get => _elBacklightVisibility;
            set
            {
                if (_elBacklightVisibility == value)
                    return;

                _elBacklightVisibility = value;
                RaisePropertyChanged(nameof(ElBacklightVisibility));
            }
        }

        public System.Windows.Visibility IrVisibility
        {
            get => _irVisibility;
            set
            {
                if (_irVisibility == value)
                    return;

                _irVisibility = value;
                RaisePropertyChanged(nameof(IrVisibility));
            }
        }

        public System.Windows.Visibility SpiVisibility
        {
            get => _spiVisibility;
            set
            {
                if (_spiVisibility == value)
                    return;

                _spiVisibility = value;
                RaisePropertyChanged(nameof(SpiVisibility));
            }
        }

        public System.Windows.Visibility KeyStrobeVisibility
        {
            get => _keyStrobeVisibility;
            set
            {
                if (_keyStrobeVisibility == value)
                    return;

                _keyStrobeVisibility = value;
                RaisePropertyChanged(nameof(KeyStrobeVisibility));
            }
        }

        public System.Windows.Visibility SegmentVisibility
        {
            get => _segmentVisibility;
            set
            {
                if (_segmentVisibility == value)
                    return;

                _segmentVisibility = value;
                RaisePropertyChanged(nameof(SegmentVisibility));
            }
        }

        /// <summary>
        /// Unlike the other setters, this one has no equality check, so every assignment raises
        /// PropertyChanged, even when the same brush is assigned again.
        /// </summary>
        public System.Windows.Media.Brush BackgroundBrush
        {
            get => _backgroundBrush;
            set
            {
                _backgroundBrush = value;
                RaisePropertyChanged(nameof(BackgroundBrush));
            }
        }

        /// <summary>
        /// Each callback is a single delegate property. Assigning it replaces the previous handler
        /// instead of adding to it, and a null handler is skipped where it is invoked.
        /// </summary>
        public Action<string, IoType> IoTypeChangedAction { get; set; }

        public System.Action NFCEnableChangedAction { get; set; }

        public Action<string> InputTypeChangedAction { get; set; }

        private string _pinName;
        /// <summary>
        /// This starts at IoType's default value. Assigning that same value first is ignored by the
        /// guard, so the chain of updates in the setter does not run and CanFloating stays false.
        /// </summary>
        private IoType _ioType;
        /// <summary>
        /// This starts at the enum's default value. Because of the guard, InputTypeChangedAction
        /// fires only when a different mode is assigned.
        /// </summary>
        private MicronPinInputType _inputType;
        private bool _canFloating;
        private bool _isPullLowResistorEnable;
        private string _keyStrobeText;
        private string _segmentText;
        private bool _isSegment;
        private bool _segmentEnable;
        private string _rfcText;
        private string _adcText;
        private bool _isNFCEnable;
        private bool _isBuzzerEnabled;
        private bool _isBuzzerBarEnabled;
        private System.Windows.Visibility _xinXoutVisibility;
        private System.Windows.Visibility _interruptVisibility;
        private System.Windows.Visibility _resetVisibility;
        private System.Windows.Visibility _rfcVisibility;
        private System.Windows.Visibility _adcVisibility;
        private System.Windows.Visibility _pwmVisibility;
        private System.Windows.Visibility _pwmDacVisibility;
        private System.Windows.Visibility _buzzerVisibility;
        private System.Windows.Visibility _buzzerBarVisibility;
        private System.Windows.Visibility _nFCVisibility;
        private System.Windows.Visibility _nFCMonitorVisibility;
        private System.Windows.Visibility _elBacklightVisibility;
        private System.Windows.Visibility _irVisibility;
        private System.Windows.Visibility _spiVisibility;
        private System.Windows.Visibility _keyStrobeVisibility;
        private System.Windows.Visibility _segmentVisibility;
        private System.Windows.Media.Brush _backgroundBrush;
    }
}
