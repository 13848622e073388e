/*
 * View model for one pin that keeps its type, input pull, output mode, drive/sink connection and
 * sink-current level consistent with each other. Setting IoType sets IsInputMode, IsOutputMode,
 * SinkOrDrive and IsSupportSink, and those setters then fill in defaults or clear PullLowResistor,
 * OutputMode, PwmOutputType, SinkType and the sink-current text. IsConstDrive, PwmOutputType and
 * IsSupportSink set each other, and the equality guards in IsConstDrive and PwmOutputType stop the
 * chain from looping. The owner can react to touch and PWM changes through two callbacks:
 * UpdateTouchStateAction fires when a pin enters or leaves Touch, and PwmIoChanged fires when it
 * becomes PWM. Setters raise property-change notifications for WPF bindings.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using Quaneno.Core;
using GalaSoft.MvvmLight;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY9T.Model
{
    public class IoModel : ViewModelBase
    {
        #region IoModel
        /// <summary>
        /// Four sink-current labels. Their order is the cycle that PressSinkCurrent steps through,
        /// and index 0 ("100%") is the fallback for any text not in the list.
        /// </summary>
        private readonly List<string> _sinkCurrentItems = new List<string>() { "100%", "83%", "50%", "33%" };
        #endregion IoModel

        #region PinLabelName
        private string _pinName;
        /// <summary>
        /// Pin label that UpdateTouchStateAction and PwmIoChanged receive, so the owner can tell
        /// which pin changed.
        /// </summary>
        public string PinName
        {
            get => _pinName;
            set
            {
                if (_pinName == value)
                {
                    return;
                }
                _pinName = value;
                RaisePropertyChanged(nameof(PinName));
            }
        }
        #endregion PinLabelName

        #region IoType
        private MicronPinType _ioType;
        public MicronPinType IoType
        {
            get => _ioType;
            set
            {
                // Read before the assignment so the code below can tell that the pin is leaving
                // Touch. Because of the early return, choosing the same type again triggers no
                // cascade and no callbacks.
                bool isTouchType = _ioType == MicronPinType.Touch;
                if (_ioType == value)
                {
                    return;
                }
                _ioType = value;
                RaisePropertyChanged(nameof(IoType));

                // GPIO turns on every mode. The pull resistor becomes Pull10Kohm, the output mode
                // PushPull and PwmOutputType Drive, but only where they were None.
                if (_ioType == MicronPinType.GPIO)
                {
                    IsInputMode = true;
                    IsOutputMode = true;
                    SinkOrDrive = true;
                    // Set last so that true wins. When SinkOrDrive turns a None PwmOutputType into
                    // Drive, that setter has already set IsSupportSink to false and SinkType to
                    // DriveOutput.
                    IsSupportSink = true;
                }
                else if (_ioType == MicronPinType.Input)
                {
                    // Input keeps only the pull resistor. SinkOrDrive false turns off IsConstDrive
                    // and selects Sink, and then IsSupportSink false forces SinkType to
                    // DriveOutput and clears the sink-current text.
                    IsInputMode = true;
                    IsOutputMode = false;
                    SinkOrDrive = false;
                    IsSupportSink = false;
                }
                else if (_ioType == MicronPinType.PWM)
                {
                    IsInputMode = false;
                    IsOutputMode = false;
                    SinkOrDrive = true;
                    // Sink support follows the connection left by SinkOrDrive, which turns None
                    // into Drive. A new PWM pin therefore ends with IsSupportSink false.
                    IsSupportSink = PwmOutputType == PinConnectType.Sink;
                    // Fired after the flags above are settled, so a handler sees the pin's final
                    // PWM state.
                    PwmIoChanged?.Invoke(_pinName);
                }
                else if (_ioType == MicronPinType.Touch)
                {
                    IsInputMode = false;
                    IsOutputMode = false;
                    SinkOrDrive = false;
                    IsSupportSink = false;
                    // Reports entry into Touch only when NeedUpdateTouchState is set.
                    if ((UpdateTouchStateAction != null) && NeedUpdateTouchState)
                    {
                        UpdateTouchStateAction(PinName, true); //is touch type
                    }
                }

                // Leaving Touch for any other type reports false, after the new type's settings
                // have been applied. Both touch calls are skipped while NeedUpdateTouchState is
                // false.
                if (isTouchType && NeedUpdateTouchState && (UpdateTouchStateAction != null))
                {
                    UpdateTouchStateAction(PinName, false); //is non-touch type
                }


            }
        }
        #endregion IoType

        #region IoVisibility
        /// <summary>
        /// Visibility flags for the pin's option groups. They are only stored and notified; no
        /// other setter here changes them.
        /// </summary>
        private Visibility _touchVisibility;
        public Visibility TouchVisibility
        {
            get => _touchVisibility;
            set
            {
                if (_touchVisibility == value)
                {
                    return;
                }
                _touchVisibility = value;
                RaisePropertyChanged(nameof(TouchVisibility));
            }
        }

        private Visibility _pwmVisibility;
        public Visibility PwmVisibility
        {
            get => _pwmVisibility;
            set
            {
                if (_pwmVisibility == value)
                {
                    return;
                }
                _pwmVisibility = value;
                RaisePropertyChanged(nameof(PwmVisibility));
            }
        }

        private Visibility _resetVisibility;
        public Visibility ResetVisibility
        {
            get => _resetVisibility;
            set
            {
                if (_resetVisibility == value)
                {
                    return;
                }
                _resetVisibility = value;
                RaisePropertyChanged(nameof(ResetVisibility));
            }
        }

        private Visibility _driveVisibility;
        public Visibility DriveVisibility
        {
            get => _driveVisibility;
            set
            {
                if (_driveVisibility == value)
                {
                    return;
                }
                _driveVisibility = value;
                RaisePropertyChanged(nameof(DriveVisibility));
            }
        }

        private Visibility _constDriveVisibility;
        public Visibility ConstDriveVisibility
        {
            get => _constDriveVisibility;
            set
            {
                if (_constDriveVisibility == value)
                {
                    return;
                }
                _constDriveVisibility = value;
                RaisePropertyChanged(nameof(ConstDriveVisibility));
            }
        }

        private Visibility _sinkVisibility;
        public Visibility SinkVisibility
        {
            get => _sinkVisibility;
            set
            {
                if (_sinkVisibility == value)
                {
                    return;
                }
                _sinkVisibility = value;
                RaisePropertyChanged(nameof(SinkVisibility));
            }
        }
        #endregion IoVisibility

        #region Input
        private MicronPinInputType _pullLowResistor;
        public MicronPinInputType PullLowResistor
        {
            get => _pullLowResistor;
            set
            {
                if (_pullLowResistor == value)
                {
                    return;
                }
                _pullLowResistor = value;
                RaisePropertyChanged(nameof(PullLowResistor));
            }
        }

        private bool _isInputMode;
        public bool IsInputMode
        {
            get => _isInputMode;
            set
            {
                // No equality guard, so every assignment notifies and re-applies the branch below.
                // Setting true again keeps an existing resistor choice and only replaces None with
                // Pull10Kohm.
                _isInputMode = value;
                RaisePropertyChanged(nameof(IsInputMode));

                if (_isInputMode)
                {
                    if (PullLowResistor == MicronPinInputType.None)
                    {
                        PullLowResistor = MicronPinInputType.Pull10Kohm;
                    }
                }
                else
                {
                    // Leaving input mode always clears the pull choice.
                    PullLowResistor = MicronPinInputType.None;
                }
            }
        }
        #endregion Input

        #region Output 输出类型
        private MicronPinOutputMode _outputMode;
        public MicronPinOutputMode OutputMode
        {
            get => _outputMode;
            set
            {
                // A value of -1 is ignored and the previous mode is kept. Any other value, None
                // included, is stored and notified even when it is unchanged.
                if ((int)value == -1)
                {
                    return;
                }
                _outputMode = value;
                RaisePropertyChanged(nameof(OutputMode));
            }
        }

        private bool _isOutputMode;
        public bool IsOutputMode
        {
            get => _isOutputMode;
            set
            {
                _isOutputMode = value;
                RaisePropertyChanged(nameof(IsOutputMode));

                if (_isOutputMode)
                {
                    if (OutputMode == MicronPinOutputMode.None)
                    {
                        // Turning output back on keeps a mode chosen earlier; only None is
                        // replaced by PushPull.
                        OutputMode = MicronPinOutputMode.PushPull;
                    }
                }
                else
                {
                    // Writes the field and raises the notification itself instead of going through
                    // the OutputMode setter.
                    _outputMode = MicronPinOutputMode.None;
                    RaisePropertyChanged(nameof(OutputMode));
                }
            }
        }
        #endregion Output 输出类型

        #region Output Drive/Sink
        private PinConnectType _pwmOutputType;

        public PinConnectType PwmOutputType
        {
            get => _pwmOutputType;
            set
            {
                if (_pwmOutputType == value)
                {
                    return;
                }
                _pwmOutputType = value;
                RaisePropertyChanged(nameof(PwmOutputType));

                // Drive and constant drive exclude each other. Clearing IsConstDrive here can
                // briefly set IsSupportSink to true before the next line decides its final value.
                if (_pwmOutputType == PinConnectType.Drive)
                {
                    IsConstDrive = false;
                }

                // Example: Sink gives IsSupportSink true and keeps SinkType. Drive gives false,
                // which forces SinkType to DriveOutput and disables the sink current.
                IsSupportSink = _pwmOutputType == PinConnectType.Sink;
            }
        }

        private bool _sinkOrDrive;
        public bool SinkOrDrive
        {
            get => _sinkOrDrive;
            set
            {
                // No equality guard, so each assignment re-applies the branch below.
                _sinkOrDrive = value;
                RaisePropertyChanged(nameof(SinkOrDrive));

                if (_sinkOrDrive)
                {
                    // True only fills a missing connection with Drive; an existing Sink or Drive
                    // choice is kept.
                    if (PwmOutputType == PinConnectType.None)
                    {
                        PwmOutputType = PinConnectType.Drive;
                    }
                }
                else
                {
                    //set default value
                    IsConstDrive = false;
                    // Constant drive is turned off before Sink is chosen, so the PwmOutputType
                    // setter ends with IsSupportSink true.
                    PwmOutputType = PinConnectType.Sink;
                }
            }
        }
        #endregion Output Drive/Sink

        #region Output Sink/Current
        private MicronPinOutputType _sinkType;
        public MicronPinOutputType SinkType
        {
            get => _sinkType;
            set
            {

                //sink单独, low currenct单独
                //塔板为 Drive output, drive current 一体

                switch (value)
                {
                    // The four driving strengths collapse to LowCurrentDriving, and the normal,
                    // high and extra-high sinks collapse to NormalSinkOutput. For example,
                    // assigning HighSinkOutput stores NormalSinkOutput.
                    case MicronPinOutputType.LowCurrentDriving:
                    case MicronPinOutputType.MediumCurrentDriving:
                    case MicronPinOutputType.HighCurrentDriving:
                    case MicronPinOutputType.ExtraHighCurrentDriving:
                        _sinkType = MicronPinOutputType.LowCurrentDriving;
                        break;
                    case MicronPinOutputType.NormalSinkOutput:
                    case MicronPinOutputType.HighSinkOutput:
                    case MicronPinOutputType.ExtraHighSinkOutput:
                        _sinkType = MicronPinOutputType.NormalSinkOutput;
                        break;
                    case MicronPinOutputType.LowSinkOutput:
                        // LowSinkOutput is resolved by the current connection: with Drive it
                        // becomes DriveOutput, otherwise NormalSinkOutput.
                        _sinkType = PwmOutputType == PinConnectType.Drive //Pwm
                            ? MicronPinOutputType.DriveOutput           //Pwm Drive
                            : MicronPinOutputType.NormalSinkOutput;     //Pwm Sink default
                        break;
                    default:
                        _sinkType = value;
                        break;
                }

                RaisePropertyChanged(nameof(SinkType));

                // Sink current is adjustable for every stored type except DriveOutput. This runs
                // on every assignment, because the setter has no equality guard.
                SinkCurrentEnable = SinkType != MicronPinOutputType.DriveOutput;
            }
        }

        private bool _isSupportSink;
        public bool IsSupportSink
        {
            get => _isSupportSink;
            set
            {
                _isSupportSink = value;
                RaisePropertyChanged(nameof(IsSupportSink));

                // Only false has an effect: SinkType becomes DriveOutput, which already clears
                // SinkCurrentEnable. True leaves SinkType as it was.
                if (!_isSupportSink)
                {
                    SinkType = MicronPinOutputType.DriveOutput;
                    SinkCurrentEnable = false;
                }
            }
        }

        /// <summary>
        /// Returns the list field itself, not a copy.
        /// </summary>
        public List<string> SinkCurrentItems
        {
            get { return _sinkCurrentItems; }
        }

        private string _sinkCurrentText;
        public string SinkCurrentText
        {
            get => _sinkCurrentText;
            set
            {
                if (_sinkCurrentText == value)
                {
                    return;
                }

                _sinkCurrentText = value;
                RaisePropertyChanged(nameof(SinkCurrentText));

                // Keeps the index matched to the text so that PressSinkCurrent and
                // SinkCurrentEnable continue from it. For example, "50%" gives index 2, while
                // empty or unknown text gives -1 and falls back to 0.
                _sinkCurrentIndex = _sinkCurrentItems.IndexOf(value);
                //param error back default
                if (-1 == _sinkCurrentIndex)
                {
                    _sinkCurrentIndex = 0;
                }
            }
        }

        private bool _sinkCurrentEnable;
        public bool SinkCurrentEnable
        {
            get => _sinkCurrentEnable;
            set
            {
                _sinkCurrentEnable = value;
                RaisePropertyChanged(nameof(SinkCurrentEnable));

                // Enabling fills empty text from the current index. Disabling clears the text; if
                // the text was not already empty, the index drops back to 0 because "" is not in
                // the list, so a later enable shows "100%".
                if (_sinkCurrentEnable)
                {
                    if (string.IsNullOrEmpty(SinkCurrentText))
                    {
                        SinkCurrentText = _sinkCurrentItems[_sinkCurrentIndex];//100
                    }
                }
                else
                {
                    SinkCurrentText = string.Empty;
                }
            }
        }

        private int _sinkCurrentIndex;
        private bool _pressSinkCurrent;
        public bool PressSinkCurrent
        {
            get => _pressSinkCurrent;
            set
            {
                _pressSinkCurrent = value;
                RaisePropertyChanged(nameof(PressSinkCurrent));

                // Every assignment, whatever its value, advances one step around the four labels.
                // For example, index 3 wraps to 0 and the text becomes "100%".
                _sinkCurrentIndex = (_sinkCurrentIndex + 1) % 4;
                SinkCurrentText = _sinkCurrentItems[_sinkCurrentIndex];
            }
        }
        #endregion Output Drive/Sink Current

        /// <summary>
        /// Controls whether IoType makes either of its UpdateTouchStateAction calls.
        /// </summary>
        public bool NeedUpdateTouchState { get; set; }
        private bool _touchEnabled;
        public bool TouchEnabled
        {
            get => _touchEnabled;
            set
            {
                if (_touchEnabled == value)
                {
                    return;
                }
                _touchEnabled = value;
                RaisePropertyChanged(nameof(TouchEnabled));
            }
        }

        private bool _isConstDrive;
        public bool IsConstDrive
        {
            get => _isConstDrive;
            set
            {
                if (_isConstDrive == value)
                {
                    return;
                }
                _isConstDrive = value;
                RaisePropertyChanged(nameof(IsConstDrive));

                // Constant drive forces a Sink connection and then turns off sink support. Setting
                // true ends with PwmOutputType Sink, IsSupportSink false and SinkType DriveOutput.
                // Setting false turns sink support back on without changing PwmOutputType.
                if (_isConstDrive)
                {
                    PwmOutputType = PinConnectType.Sink;
                }

                IsSupportSink = !_isConstDrive;
            }
        }

        /// <summary>
        /// Receives the pin name with true when the pin becomes Touch, and with false when it
        /// leaves Touch.
        /// </summary>
        public Action<string, bool> UpdateTouchStateAction { get; set; }
        /// <summary>
        /// Receives the pin name each time IoType changes to PWM.
        /// </summary>
        public Action<string> PwmIoChanged { get; set; }

        private Brush _backgroundBrush;
        public Brush BackgroundBrush
        {
            get => _backgroundBrush;
            set
            {
                // No equality guard, so every assignment notifies, even with the same brush.
                _backgroundBrush = value;
                RaisePropertyChanged(nameof(BackgroundBrush));
            }
        }
    }
}
