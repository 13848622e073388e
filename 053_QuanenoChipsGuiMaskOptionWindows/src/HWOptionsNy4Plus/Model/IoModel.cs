/*
 * Holds the editable state of one pin row in the hardware-option grid and keeps that row's options
 * consistent with each other. Every setter except BackgroundBrush ignores an unchanged value and
 * raises a change notification otherwise. Because of this, chained assignments only notify and
 * call back when something really changes. Choosing a pin mode through IoType resets and locks the
 * related sink and pull-high options. The two callbacks let the owning view model react:
 * PullHighChangedAction receives the pin name with "Normal" or "Register", and IrChangedAction
 * fires after every effective mode change. The Is...Enable flags decide which cells the view
 * model's cell handler lets the user toggle.
 */
using System;
using System.Windows;
using System.Windows.Media;
using Quaneno.Chips.Gui.MaskOptionWindows.Common.ViewModel;
using Quaneno.Core;
using GalaSoft.MvvmLight;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNy4Plus.Model
{
    /// <summary>
    /// Normal is zero, so a new row starts in Normal; assigning Normal to a fresh row changes
    /// nothing and runs no cascade.
    /// </summary>
    public enum IoType
    {
        Normal = 0,
        Ir,
        Reset,
    }

    public class IoModel : ViewModelBase
    {
        /// <summary>
        /// Both start true and are not changed in this class; the view model's cell handler
        /// requires them before it switches a row into IR or Reset mode.
        /// </summary>
        private bool _irEnable = true;
        private bool _resetEnable = true;
        private string _pinName;
        private IoType _ioType;
        private bool _pullHighEnable;
        /// <summary>
        /// The Is...Enable backing fields are gate flags that say whether the matching cell may be
        /// toggled, kept apart from the option values they guard.
        /// </summary>
        private bool _isPullHighEnbale;
        private Brush _backgroundBrush;
        private PullHighR _pullHighResistor;
        private bool _isPullHighREnable;
        private bool _isRegPhEnbale;
        private bool _isSinkTypeEnable;
        private bool _regPullHighEnable;
        private bool _isSlowPad;
        private SinkType _sinkType;
        private Visibility _irVisibility;
        private Visibility _resetVisibility;
        private Visibility _slowPadVisibility;

        public string PinName
        {
            get
            {
                return _pinName;
            }
            set
            {
                if (_pinName == value)
                {
                    return;
                }
                _pinName = value;
                RaisePropertyChanged("PinName");
            }
        }

        public IoType IoType
        {
            get
            {
                return _ioType;
            }
            set
            {
                if (_ioType == value)
                {
                    return;
                }
                _ioType = value;
                RaisePropertyChanged("IoType");

                // For Ir or Reset, register pull-high is cleared and locked and the sink goes back
                // to Normal. Only Ir leaves the sink editable, and only Reset turns pull-high on
                // and keeps it editable. For Ir, setting PullHighEnable to false also locks the
                // resistor choice through that setter.
                if (_ioType == IoType.Ir || _ioType == IoType.Reset)
                {
                    IsSinkTypeEnable = _ioType == IoType.Ir;
                    SinkType = SinkType.Normal;
                    IsRegPhEnable = false;
                    RegPullHighEnable = false;
                    // This line must follow the RegPullHighEnable line. Clearing that flag calls
                    // PullHighChangedAction with "Register", and the view model's handler then
                    // sets IsPullHighEnable to true; this line sets it back to false for an Ir
                    // row.
                    IsPullHighEnable = _ioType == IoType.Reset;
                    PullHighEnable = _ioType == IoType.Reset;
                }
                else if (_ioType == IoType.Normal)
                {
                    // Returning to Normal re-opens sink and register pull-high editing. The
                    // pull-high box stays locked while register pull-high is on, because the view
                    // model's handler forces pull-high on in that state.
                    IsSinkTypeEnable = true;
                    IsRegPhEnable = true;
                    if (RegPullHighEnable == false)
                    {
                        IsPullHighEnable = true;
                    }
                }

                // Runs after the cascade so the listener sees the final state; the view model uses
                // it to enable the IR frequency and carrier options while any row is Ir.
                if (IrChangedAction != null)
                {
                    IrChangedAction.Invoke();
                }
            }
        }

        public bool PullHighEnable
        {
            get
            {
                return _pullHighEnable;
            }
            set
            {
                if (_pullHighEnable == value)
                {
                    return;
                }
                _pullHighEnable = value;
                RaisePropertyChanged("PullHighEnable");
                // Sends "Normal"; the view model's handler only acts on "Register", so this call
                // changes nothing there.
                if (PullHighChangedAction != null)
                {
                    PullHighChangedAction.Invoke(PinName, "Normal");
                }

                // The resistor choice is editable exactly while pull-high is on, and this line
                // runs only when the value actually changed.
                IsPullHighREnable = value;
            }
        }

        public bool IsPullHighEnable
        {
            get
            {
                return _isPullHighEnbale;
            }
            set
            {
                if (value == _isPullHighEnbale)
                {
                    return;
                }
                _isPullHighEnbale = value;
                RaisePropertyChanged("IsPullHighEnable");
            }
        }

        public PullHighR PullHighResistor
        {
            get
            {
                return _pullHighResistor;
            }
            set
            {
                if (_pullHighResistor == value)
                {
                    return;
                }
                _pullHighResistor = value;
                RaisePropertyChanged("PullHighResistor");
            }
        }

        public bool IsPullHighREnable
        {
            get
            {
                return _isPullHighREnable;
            }
            set
            {
                if (_isPullHighREnable == value)
                {
                    return;
                }
                _isPullHighREnable = value;
                RaisePropertyChanged("IsPullHighREnable");
            }
        }

        public bool IsRegPhEnable
        {
            get
            {
                return _isRegPhEnbale;
            }
            set
            {
                if (value == _isRegPhEnbale)
                {
                    return;
                }
                _isRegPhEnbale = value;
                RaisePropertyChanged("IsRegPhEnable");
            }
        }

        public bool IsSinkTypeEnable
        {
            get
            {
                return _isSinkTypeEnable;
            }
            set
            {
                if (_isSinkTypeEnable == value)
                {
                    return;
                }
                _isSinkTypeEnable = value;
                RaisePropertyChanged("IsSinkTypeEnable");
            }
        }

        public bool RegPullHighEnable
        {
            get
            {
                return _regPullHighEnable;
            }
            set
            {
                if (_regPullHighEnable == value)
                {
                    return;
                }
                _regPullHighEnable = value;
                RaisePropertyChanged("RegPullHighEnable");
                // Lets the view model lock pull-high on for this pin when register pull-high is
                // on, or unlock it when it is off. The handler finds the row by PinName, so the
                // row must already carry its name.
                if (PullHighChangedAction != null)
                {
                    PullHighChangedAction.Invoke(PinName, "Register");
                }
            }
        }

        public bool IrEnable
        {
            get { return _irEnable; }
            set
            {
                if (_irEnable == value)
                {
                    return;
                }
                _irEnable = value;
                RaisePropertyChanged("IrEnable");
            }
        }

        public bool ResetEnable
        {
            get { return _resetEnable; }
            set
            {
                if (_resetEnable == value)
                {
                    return;
                }
                _resetEnable = value;
                RaisePropertyChanged("ResetEnable");
            }
        }

        public bool IsSlowPad
        {
            get
            {
                return _isSlowPad;
            }
            set
            {
                if (_isSlowPad == value)
                {
                    return;
                }
                _isSlowPad = value;
                RaisePropertyChanged("IsSlowPad");
            }
        }

        public SinkType SinkType
        {
            get
            {
                return _sinkType;
            }
            set
            {
                if (_sinkType == value)
                {
                    return;
                }
                _sinkType = value;
                RaisePropertyChanged("SinkType");
            }
        }

        public Visibility IrVisibility
        {
            get
            {
                return _irVisibility;
            }
            set
            {
                if (_irVisibility == value)
                {
                    return;
                }
                _irVisibility = value;
                RaisePropertyChanged("IrVisibility");
            }
        }

        public Visibility ResetVisibility
        {
            get
            {
                return _resetVisibility;
            }
            set
            {
                if (_resetVisibility == value)
                {
                    return;
                }
                _resetVisibility = value;
                RaisePropertyChanged("ResetVisibility");
            }
        }

        public Visibility SlowPadVisibility
        {
            get
            {
                return _slowPadVisibility;
            }
            set
            {
                if (_slowPadVisibility == value)
                {
                    return;
                }
                _slowPadVisibility = value;
                RaisePropertyChanged("SlowPadVisibility");
            }
        }


        /// <summary>
        /// Unlike the other setters there is no equality check, so every assignment raises a
        /// notification.
        /// </summary>
        public Brush BackgroundBrush
        {
            get
            {
                return _backgroundBrush;
            }
            set
            {
                _backgroundBrush = value;
                RaisePropertyChanged("BackgroundBrush");
            }
        }

        /// <summary>
        /// Called with the pin name and "Normal" from PullHighEnable, or "Register" from
        /// RegPullHighEnable; when null, no callback is made.
        /// </summary>
        public Action<string, string> PullHighChangedAction { get; set; }

        /// <summary>
        /// Called with no arguments at the end of each effective IoType change; when null, no
        /// callback is made.
        /// </summary>
        public System.Action IrChangedAction { get; set; }
    }
}
