/*
 * Holds the editable state of one pin row in the VALRATRA option grid and raises property-change
 * notifications for the view. Most setters return early when the value is unchanged, so listeners
 * fire only on real changes; BackgroundBrush is the exception and notifies on every assignment.
 * Setting IoType rewrites which of the other options may be edited, then reports through
 * IrOutputStatusChange whether the pin is now in IR mode. Changing register pull-high reports
 * through PullHighTypeChange. Both callbacks are plain delegates that the owning view model
 * assigns, and it uses them to adjust the pull-high and IR options across rows.
 */
using System;
using System.Windows;
using System.Windows.Media;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsVALRATRA.ViewModel;
using Quaneno.Core;
using GalaSoft.MvvmLight;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsVALRATRA.Model
{
    public class IoModel : ViewModelBase
    {
        #region Member

        private string _pinName;

        /// <summary>
        /// The pin's mode. Changing it through IoType also resets the availability flags below for
        /// Input, Output and Ir.
        /// </summary>
        private MicronPinType _ioType;

        private Visibility _resetVisibility;

        private Visibility _irVisibility;

        private SinkType _sinkType;

        /// <summary>
        /// The checked values that are written to the pin on save, unlike the Is* fields that
        /// follow.
        /// </summary>
        private bool _PullHighEnable;

        private bool _RegisterPullHighEnable;

        /// <summary>
        /// Editability gates. OnCellChanged ignores clicks on the pull-high and register pull-high
        /// cells while these are false; they hold no option values themselves.
        /// </summary>
        private bool _isPullHighEnable;

        private bool _isRegisterPullHighEnable;

        /// <summary>
        /// Gates for the Large Sink and Constant Sink cells. The chosen sink is kept in _sinkType,
        /// so only one sink mode can be selected at a time.
        /// </summary>
        private bool _largeSinkEnable;

        private bool _constantSinkEnable;

        /// <summary>
        /// These start true so the Reset and IR cells are clickable. The view model clears both
        /// only for pins used by package test mode.
        /// </summary>
        private bool _resetEnable = true;

        private bool _irEnable = true;

        private Brush _backgroundBrush;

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

        public MicronPinType IoType
        {
            get { return _ioType; }
            set
            {
                if (_ioType == value)
                {
                    return;
                }

                _ioType = value;
                RaisePropertyChanged("IoType");

                // Input unlocks every option. Output locks everything except pull-high and forces
                // the sink back to Normal. Ir locks both pull-high options but allows either sink.
                // Any other type, such as Reset, leaves the flags as they were.
                if (_ioType == MicronPinType.Input)
                {
                    IsPullHighEnable = true;
                    IsRegisterPullHighEnable = true;
                    LargeSinkEnable = true;
                    ConstantSinkEnable = true;
                }
                else if (_ioType == MicronPinType.Output)
                {
                    IsPullHighEnable = true;
                    IsRegisterPullHighEnable = false;
                    LargeSinkEnable = false;
                    ConstantSinkEnable = false;
                    SinkType = SinkType.Normal;
                }
                else if (_ioType == MicronPinType.Ir)
                {
                    IsPullHighEnable = false;
                    IsRegisterPullHighEnable = false;
                    LargeSinkEnable = true;
                    ConstantSinkEnable = true;
                }

                // This runs after the flags are set, so the listener's changes override the
                // defaults above; for example, the view model may lock Constant Sink on the IR
                // pin. It fires on every type change and passes false when the pin leaves IR mode.
                // While the delegate is null, as when an object initializer sets IoType before
                // assigning it, nothing is reported.
                if (IrOutputStatusChange != null)
                {
                    IrOutputStatusChange(_ioType == MicronPinType.Ir);
                }
            }
        }

        public Visibility ResetVisibility
        {
            get { return _resetVisibility; }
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

        public Visibility IrVisibility
        {
            get { return _irVisibility; }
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

        public SinkType SinkType
        {
            get { return _sinkType; }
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

        public bool PullHighEnable
        {
            get
            {
                return _PullHighEnable;
            }
            set
            {
                if (_PullHighEnable == value)
                {
                    return;
                }

                _PullHighEnable = value;
                RaisePropertyChanged("PullHighEnable");
            }
        }

        public bool RegisterPullHighEnable
        {
            get
            {
                return _RegisterPullHighEnable;
            }
            set
            {
                if (_RegisterPullHighEnable == value)
                {
                    return;
                }

                _RegisterPullHighEnable = value;
                RaisePropertyChanged("RegisterPullHighEnable");

                // This fires whether register pull-high is switched on or off, and the second
                // argument is always "Register". The view model then forces pull-high checked and
                // locked while register pull-high is on, and unlocks it when it is off.
                if (PullHighTypeChange != null)
                {
                    PullHighTypeChange(PinName, "Register");
                }
            }
        }

        public bool IsPullHighEnable
        {
            get { return _isPullHighEnable; }
            set
            {
                if (_isPullHighEnable == value)
                {
                    return;
                }

                _isPullHighEnable = value;
                RaisePropertyChanged("IsPullHighEnable");
            }
        }

        public bool IsRegisterPullHighEnable
        {
            get { return _isRegisterPullHighEnable; }
            set
            {
                if (_isRegisterPullHighEnable == value)
                {
                    return;
                }

                _isRegisterPullHighEnable = value;
                RaisePropertyChanged("IsRegisterPullHighEnable");
            }
        }

        public bool LargeSinkEnable
        {
            get { return _largeSinkEnable; }
            set
            {
                if (_largeSinkEnable == value)
                {
                    return;
                }

                _largeSinkEnable = value;
                RaisePropertyChanged("LargeSinkEnable");
            }
        }

        public bool ConstantSinkEnable
        {
            get { return _constantSinkEnable; }
            set
            {
                if (_constantSinkEnable == value)
                {
                    return;
                }

                _constantSinkEnable = value;
                RaisePropertyChanged("ConstantSinkEnable");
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
        /// Assigned by the view model only for pins that support IR. The argument is true exactly
        /// when IoType has become Ir.
        /// </summary>
        public Action<bool> IrOutputStatusChange { get; set; }

        /// <summary>
        /// Receives the pin name and a pull-high kind. CreateIoModelGroup assigns it on every row.
        /// </summary>
        public Action<string, string> PullHighTypeChange { get; set; }

        #endregion
    }
}
