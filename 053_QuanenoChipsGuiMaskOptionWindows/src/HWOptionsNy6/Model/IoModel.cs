/*
 * Holds one pin row of the Ny6 grid as bindable state. It has value and enable-flag pairs for
 * pull-high, register pull-high and sink type, enable flags and visibility for IR, reset and
 * comparator, and the row brush. Changes to IoType, PullHighEnable and RegPullHighEnable go out
 * through three callback properties that the owning view model assigns. Each callback runs after
 * PropertyChanged, so the view already shows the new value when the handler reacts. Setters
 * compare first and return on an equal value, except BackgroundBrush, which always notifies.
 */
using System;
using System.Windows;
using System.Windows.Media;
using GalaSoft.MvvmLight;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNy6.Model
{
    /// <summary>
    /// One grid row for a pin. The IoType, PullHighEnable and RegPullHighEnable setters call back
    /// to the view model, which locks the related options, so the order properties are set in
    /// matters.
    /// </summary>
    public class IoModel : ViewModelBase
    {
        /// <summary>
        /// Set PinName before any property that calls back, because PullHighChangedAction and
        /// CompChangedAction receive it, and a row without a name would pass null to the handler.
        /// </summary>
        private string _pinName;
        /// <summary>
        /// PullHighEnable is the chosen setting and triggers the callback. IsPullHighEnable is a
        /// separate stored flag with no callback, so a handler can write it without re-entering
        /// this row's callbacks.
        /// </summary>
        private bool _pullHighEnable;
        private bool _isPullHighEnable;
        /// <summary>
        /// Same split as above for the register pull-high setting: RegPullHighEnable triggers the
        /// callback and IsRegPhEnable does not.
        /// </summary>
        private bool _regPullHighEnable;
        private bool _isRegPhEnable;
        /// <summary>
        /// SinkType and IsSinkTypeEnable are plain stored values and never invoke a callback.
        /// </summary>
        private SinkType _sinkType;
        private bool _isSinkTypeEnable;
        /// <summary>
        /// IR, reset and comparator start enabled. The owner clears these flags to lock those
        /// choices for the pin.
        /// </summary>
        private bool _irEnable = true;
        private bool _resetEnable = true;
        private bool _comparatorEnable = true;
        /// <summary>
        /// These start at default(Visibility), which is Visible because Visible is the enum's zero
        /// member.
        /// </summary>
        private Visibility _irVisibility;
        private Visibility _resetVisibility;
        private Visibility _compVisibility;
        private Visibility _constantSinkVisibility;
        /// <summary>
        /// Starts at default(IoType), the member whose value is zero, and the first change away
        /// from it goes through the checks below.
        /// </summary>
        private IoType _ioType;
        private Brush _backgroundBrush;

        public string PinName
        {
            get { return _pinName; }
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

        /// <summary>
        /// A change into or out of IR reports to IrChangedAction, and one into or out of
        /// Comparator to CompChangedAction, which lock the comparator partner pin.
        /// </summary>
        public IoType IoType
        {
            get { return _ioType; }
            set
            {
                if (_ioType == value)
                {
                    return;
                }
                // The old value is kept so the code can detect both entering and leaving IR or
                // Comparator after the field is overwritten.
                var oldIoType = _ioType;
                _ioType = value;
                RaisePropertyChanged(nameof(IoType));

                // Example: a change from Ir to Comparator calls IrChangedAction(false) and then
                // CompChangedAction(PinName, true, Comparator). A change between two other types
                // calls neither callback.
                if (oldIoType == IoType.Ir || _ioType == IoType.Ir)
                {
                    // The argument is true when the pin has just become IR, and false when it has
                    // just left IR.
                    IrChangedAction?.Invoke(_ioType == IoType.Ir);
                }

                if (oldIoType == IoType.Comparator || _ioType == IoType.Comparator)
                {
                    // The third argument is always IoType.Comparator, whatever the new type is.
                    // The second argument tells whether the pin entered or left that type.
                    CompChangedAction?.Invoke(PinName, _ioType == IoType.Comparator, IoType.Comparator);
                }
            }
        }

        public bool PullHighEnable
        {
            get { return _pullHighEnable; }
            set
            {
                if (_pullHighEnable == value)
                {
                    return;
                }
                // The field is stored before the callback runs, so a handler reading
                // PullHighEnable sees the new value.
                _pullHighEnable = value;
                RaisePropertyChanged(nameof(PullHighEnable));
                // The view model handler uses this call to lock or unlock pull-high for the pin.
                PullHighChangedAction?.Invoke(PinName, "Normal");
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
                RaisePropertyChanged(nameof(IsPullHighEnable));
            }
        }

        public bool RegPullHighEnable
        {
            get { return _regPullHighEnable; }
            set
            {
                if (_regPullHighEnable == value)
                {
                    return;
                }
                // The handler gets "Register" here and "Normal" from PullHighEnable, so one
                // callback serves both settings. It receives only the pin name and this kind
                // string, and it must read the new value from the row.
                _regPullHighEnable = value;
                RaisePropertyChanged(nameof(RegPullHighEnable));
                // The view model handler uses this call to lock or unlock pull-high for the pin.
                PullHighChangedAction?.Invoke(PinName, "Register");
            }
        }

        public bool IsRegPhEnable
        {
            get { return _isRegPhEnable; }
            set
            {
                if (_isRegPhEnable == value)
                {
                    return;
                }
                _isRegPhEnable = value;
                RaisePropertyChanged(nameof(IsRegPhEnable));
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
                RaisePropertyChanged(nameof(SinkType));
            }
        }

        public bool IsSinkTypeEnable
        {
            get { return _isSinkTypeEnable; }
            set
            {
                if (_isSinkTypeEnable == value)
                {
                    return;
                }
                _isSinkTypeEnable = value;
                RaisePropertyChanged(nameof(IsSinkTypeEnable));
            }
        }

        /// <summary>
        /// A plain flag. Setting it runs no callback, so a handler can change it while reacting to
        /// another pin without recursion.
        /// </summary>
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
                RaisePropertyChanged(nameof(IrEnable));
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
                RaisePropertyChanged(nameof(ResetEnable));
            }
        }

        public bool ComparatorEnable
        {
            get { return _comparatorEnable; }
            set
            {
                if (_comparatorEnable == value)
                {
                    return;
                }
                _comparatorEnable = value;
                RaisePropertyChanged(nameof(ComparatorEnable));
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
                RaisePropertyChanged(nameof(IrVisibility));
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
                RaisePropertyChanged(nameof(ResetVisibility));
            }
        }

        public Visibility CompVisibility
        {
            get { return _compVisibility; }
            set
            {
                if (_compVisibility == value)
                {
                    return;
                }
                _compVisibility = value;
                RaisePropertyChanged(nameof(CompVisibility));
            }
        }

        public Visibility ConstantSinkVisibility
        {
            get { return _constantSinkVisibility; }
            set
            {
                if (_constantSinkVisibility == value)
                {
                    return;
                }
                _constantSinkVisibility = value;
                RaisePropertyChanged(nameof(ConstantSinkVisibility));
            }
        }

        public Brush BackgroundBrush
        {
            get { return _backgroundBrush; }
            set
            {
                // No equality check: every assignment raises PropertyChanged, so reassigning the
                // same brush makes the view re-read it.
                _backgroundBrush = value;
                RaisePropertyChanged(nameof(BackgroundBrush));
            }
        }

        /// <summary>
        /// Receives the pin name and "Normal" or "Register".
        /// </summary>
        public Action<string, string> PullHighChangedAction { get; set; }

        /// <summary>
        /// Receives true on entering IR and false on leaving it.
        /// </summary>
        public Action<bool> IrChangedAction { get; set; }

        /// <summary>
        /// Receives the pin name, whether the pin is now a comparator, and IoType.Comparator.
        /// </summary>
        public Action<string, bool, IoType> CompChangedAction { get; set; }
    }
}
