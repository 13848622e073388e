/*
 * Holds the per-pin settings shown in one row of an IO option grid and notifies through
 * ViewModelBase when a property actually changes, since most setters return early on an equal
 * value. Setting IoType cascades into the sink-type, register pull-high and pull-high flags, then
 * calls IrChangedAction. PullHighEnable and RegPullHighEnable each report their change through
 * PullHighChangedAction, tagged "Normal" or "Register", so the owner can tell which pull-high
 * source moved. The Is...Enable flags are set by the model itself, while the plain value flags
 * hold the chosen option.
 */
using System;
using System.Windows;
using Quaneno.Core;
using System.Windows.Media;
using GalaSoft.MvvmLight;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsIxbeZo.Model
{
    /// <summary>
    /// Io Model
    /// </summary>
    public class IoModel : ViewModelBase
    {
        string _pinName;
        IoType _ioType;

        /// <summary>
        /// IR, reset and PWM enable flags start true; every other flag starts false and each
        /// Visibility field starts at the enum's zero value, Visible.
        /// </summary>
        bool _irEnable = true;
        bool _resetEnable = true;
        bool _pwmEnable = true;

        bool _pullHighEnable;
        bool _isPullHighEnbale;
        PullHighR _pullHighResistor;
        bool _isPullHighREnable;
        bool _isRegPhEnbale;
        bool _isSinkTypeEnable;
        bool _regPullHighEnable;
        bool _isSlowPad;

        SinkType _sinkType;
        Visibility _irVisibility;
        Visibility _resetVisibility;
        Visibility _pwmVisibility;
        Visibility _slowPadVisibility;

        Brush _backgroundBrush;

        /// <summary>
        /// Pin Name
        /// </summary>
        public string PinName
        {
            get { return _pinName; }
            set
            {
                if (_pinName == value) return;
                _pinName = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Io Type
        /// </summary>
        public IoType IoType
        {
            get { return _ioType; }
            set
            {
                // Assigning the current type returns here, so neither the cascade below nor
                // IrChangedAction runs again.
                if (_ioType == value) return;

                _ioType = value;

                // Listeners are notified of the new type before the dependent flags below change,
                // so a handler reading them at this point sees the old values.
                RaisePropertyChanged();

                // IR/RESET
                if (_ioType == IoType.Ir || _ioType == IoType.Reset)
                {
                    // Only an IR pin keeps its sink-type choice editable; both IR and Reset pins
                    // have SinkType forced back to Normal.
                    IsSinkTypeEnable = (_ioType == IoType.Ir);
                    SinkType = SinkType.Normal;

                    // Register pull-high is switched off and locked for both; if it was on,
                    // clearing RegPullHighEnable fires PullHighChangedAction with "Register".
                    IsRegPhEnable = false;
                    RegPullHighEnable = false;

                    // A Reset pin gets pull-high forced on and editable, an IR pin forced off and
                    // locked. Example: Normal to Reset sets PullHighEnable true, which calls
                    // PullHighChangedAction(PinName, "Normal") and enables the resistor choice.
                    IsPullHighEnable = (_ioType == IoType.Reset);
                    PullHighEnable = (_ioType == IoType.Reset);
                }

                // NORMAL/PWM
                if (_ioType == IoType.Normal || _ioType == IoType.Pwm)
                {
                    // Normal and PWM pins get both sink-type and register pull-high choices back;
                    // PullHighEnable itself is not touched, so a pin leaving Reset keeps pull-high
                    // on.
                    IsSinkTypeEnable = true;
                    IsRegPhEnable = true;

                    // The ordinary pull-high choice is unlocked only while register pull-high is
                    // off. Coming from IR or Reset that flag was just cleared, so it is always
                    // unlocked then.
                    if (!RegPullHighEnable) IsPullHighEnable = true;
                }

                // Runs after all dependent flags are set, on every real type change, not only
                // changes to or from IR.
                if (IrChangedAction != null) IrChangedAction();
            }
        }

        /// <summary>
        /// Pull High
        /// </summary>
        public bool PullHighEnable
        {
            get { return _pullHighEnable; }
            set
            {
                if (_pullHighEnable == value) return;
                _pullHighEnable = value;
                RaisePropertyChanged();

                // Fires after the notification and before IsPullHighREnable is updated, so a
                // handler still sees the old resistor enable state.
                if (PullHighChangedAction != null)
                {
                    PullHighChangedAction(PinName, "Normal");
                }

                // The resistor choice is editable exactly when pull-high is on; turning pull-high
                // off locks it without changing PullHighResistor.
                IsPullHighREnable = value;
            }
        }

        /// <summary>
        /// IsPullHighEnable
        /// </summary>
        public bool IsPullHighEnable
        {
            get
            {
                return _isPullHighEnbale;
            }
            set
            {
                if (value == _isPullHighEnbale) return;
                _isPullHighEnbale = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Pull High Resistor
        /// </summary>
        public PullHighR PullHighResistor
        {
            get { return _pullHighResistor; }
            set
            {
                if (_pullHighResistor == value) return;
                _pullHighResistor = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Is Pull High Resistor Enable
        /// </summary>
        public bool IsPullHighREnable
        {
            get { return _isPullHighREnable; }
            set
            {
                if (_isPullHighREnable == value) return;
                _isPullHighREnable = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Is Reg Ph Enable
        /// </summary>
        public bool IsRegPhEnable
        {
            get { return _isRegPhEnbale; }
            set
            {
                if (value == _isRegPhEnbale) return;
                _isRegPhEnbale = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// IsSinkTypeEnable
        /// </summary>
        public bool IsSinkTypeEnable
        {
            get { return _isSinkTypeEnable; }
            set
            {
                if (_isSinkTypeEnable == value) return;
                _isSinkTypeEnable = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// RegPullHighEnable
        /// </summary>
        public bool RegPullHighEnable
        {
            get { return _regPullHighEnable; }
            set
            {
                if (_regPullHighEnable == value) return;
                _regPullHighEnable = value;
                RaisePropertyChanged();
                // Same callback as PullHighEnable but tagged "Register"; unlike PullHighEnable, no
                // resistor enable flag follows this one.
                if (PullHighChangedAction != null)
                {
                    PullHighChangedAction(PinName, "Register");
                }
            }
        }

        /// <summary>
        /// IrEnable
        /// </summary>
        public bool IrEnable
        {
            get { return _irEnable; }
            set
            {
                if (_irEnable == value) return;
                _irEnable = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// ResetEnable
        /// </summary>
        public bool ResetEnable
        {
            get { return _resetEnable; }
            set
            {
                if (_resetEnable == value) return;
                _resetEnable = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// PwmEnable
        /// </summary>
        public bool PwmEnable
        {
            get { return _pwmEnable; }
            set
            {
                if (_pwmEnable == value) return;
                _pwmEnable = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Is Slow Pad Enable.
        /// </summary>
        public bool IsSlowPad
        {
            get { return _isSlowPad; }
            set
            {
                if (_isSlowPad == value) return;
                _isSlowPad = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Sink Type
        /// </summary>
        public SinkType SinkType
        {
            get { return _sinkType; }
            set
            {
                if (_sinkType == value) return;
                _sinkType = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Ir Visibility
        /// </summary>
        public Visibility IrVisibility
        {
            get { return _irVisibility; }
            set
            {
                if (_irVisibility == value) return;
                _irVisibility = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Reset Visibility
        /// </summary>
        public Visibility ResetVisibility
        {
            get { return _resetVisibility; }
            set
            {
                if (_resetVisibility == value) return;
                _resetVisibility = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Pwm Visibility
        /// </summary>
        public Visibility PwmVisibility
        {
            get { return _pwmVisibility; }
            set
            {
                if (_pwmVisibility == value) return;
                _pwmVisibility = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Slow Pad Visibility
        /// </summary>
        public Visibility SlowPadVisibility
        {
            get { return _slowPadVisibility; }
            set
            {
                if (_slowPadVisibility == value) return;
                _slowPadVisibility = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Background Brush
        /// </summary>
        public Brush BackgroundBrush
        {
            get { return _backgroundBrush; }
            set
            {
                // No equality check here, so assigning the same brush still raises a notification.
                _backgroundBrush = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Pull Click
        /// </summary>
        public Action<string, string> PullHighChangedAction { get; set; }

        /// <summary>
        /// IrClick
        /// </summary>
        public System.Action IrChangedAction { get; set; }

    }
}
