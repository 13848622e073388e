/*
 * Holds the editable state of one NY5 pin row in the hardware option grid and raises change
 * notifications for every property so bound cells refresh. IoType is the central value: setting it
 * also decides whether the Large Sink cell may be toggled, then calls the IrOutputStatusChange
 * callback so the owning view model can re-check whether any pin still uses an IR output. The view
 * model fills PinName, the visibilities and the callback before it assigns IoType. It sets the
 * per-option enable flags only for package test mode pins.
 */
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY5.ViewModel;
using GalaSoft.MvvmLight;
using System;
using System.Windows;
using System.Windows.Media;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY5.Model
{
    public class IoModel : ViewModelBase
    {
        private string _pinName;
        private IoType _ioType;

        /// <summary>
        /// The enable flags start true, so every option stays selectable until
        /// CheckOptionEnableState in the view model restricts a package test mode pin.
        /// </summary>
        private bool _biDirEnable = true;
        private bool _largeSinkEnable;
        /// <summary>
        /// Starts false and only becomes true once an output or I/O type is assigned through
        /// IoType, so a fresh row cannot toggle Large Sink before its type is known.
        /// </summary>
        private bool _largeSinkEnableState;
        private bool _inputEnable = true;
        private bool _outputEnable = true;
        private bool _resetEnable = true;
        private bool _irEnable = true;
        private bool _oscEnable = true;
        /// <summary>
        /// Visibility.Visible is the enum default, so the view model explicitly sets these to
        /// Hidden and then makes visible only the functions the pin supports.
        /// </summary>
        private Visibility _irVisibility;
        private Visibility _resetVisibility;
        private Visibility _oscVisibility;
        private Brush _backgroundBrush;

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

        public IoType IoType
        {
            get => _ioType;
            set
            {
                // Unchecking a radio cell makes Ny5IoEnumToBoolConverter.ConvertBack return
                // Unknown; returning here keeps the type that the newly checked cell sets instead
                // of clearing it.
                if (value == IoType.Unknown)
                {// IoModel：当前选中项为Unknown时无需改变选中状态
                    return;
                }

                _ioType = value;
                // For example, switching a pin from IoPullHigh to InputFloating locks the Large
                // Sink cell and clears its value; switching back to IoPullHigh unlocks it but
                // leaves LargeSinkEnable false.
                switch (value)
                {
                    case IoType.InputFloating:
                    case IoType.InputPullHigh:
                    case IoType.ResetFloating:
                    case IoType.ResetPullHigh:
                    case IoType.ExtOsc:
                        // IoModel：选择输入/复位状态下需将Large Sink改为不使能
                        LargeSinkEnableState = false;
                        LargeSinkEnable = false;
                        break;
                    default:
                        // Every remaining type, including the I/O, output and IR types, allows
                        // Large Sink, and the current LargeSinkEnable value is kept.
                        LargeSinkEnableState = true;
                        break;
                }
                // _ioType is stored before this call, so the callback already sees the new type
                // when it scans the pin rows. There is no equality check in this setter, so the
                // callback and notification run even when the same type is set again.
                IrOutputStatusChange?.Invoke();
                RaisePropertyChanged(nameof(IoType));
            }
        }

        public bool LargeSinkEnable
        {
            get => _largeSinkEnable;
            set
            {
                if (_largeSinkEnable == value)
                {
                    return;
                }
                _largeSinkEnable = value;
                RaisePropertyChanged(nameof(LargeSinkEnable));
            }
        }

        /// <summary>
        /// The value itself is not touched here; the view model's Large Sink cell handler reads
        /// this flag and ignores clicks while it is false.
        /// </summary>
        public bool LargeSinkEnableState
        {
            get => _largeSinkEnableState;
            set
            {
                if (_largeSinkEnableState == value)
                {
                    return;
                }
                _largeSinkEnableState = value;
                RaisePropertyChanged(nameof(LargeSinkEnableState));
            }
        }

        public bool BiDirEnable
        {
            get => _biDirEnable;
            set
            {
                if (_biDirEnable == value)
                {
                    return;
                }
                _biDirEnable = value;
                RaisePropertyChanged(nameof(BiDirEnable));
            }
        }

        public bool InputEnable
        {
            get => _inputEnable;
            set
            {
                if (_inputEnable == value)
                {
                    return;
                }
                _inputEnable = value;
                RaisePropertyChanged(nameof(InputEnable));
            }
        }

        public bool OutputEnable
        {
            get => _outputEnable;
            set
            {
                if (_outputEnable == value)
                {
                    return;
                }
                _outputEnable = value;
                RaisePropertyChanged(nameof(OutputEnable));
            }
        }

        public bool ResetEnable
        {
            get => _resetEnable;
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

        public bool IrEnable
        {
            get => _irEnable;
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

        public bool OscEnable
        {
            get => _oscEnable;
            set
            {
                if (_oscEnable == value)
                {
                    return;
                }
                _oscEnable = value;
                RaisePropertyChanged(nameof(OscEnable));
            }
        }

        public Visibility IrVisibility
        {
            get => _irVisibility;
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

        public Visibility OscVisibility
        {
            get => _oscVisibility;
            set
            {
                if (_oscVisibility == value)
                {
                    return;
                }
                _oscVisibility = value;
                RaisePropertyChanged(nameof(OscVisibility));
            }
        }

        public Brush BackgroundBrush
        {
            get => _backgroundBrush;
            // Unlike the other setters, this one raises the notification even when the same brush
            // is assigned.
            set
            {
                _backgroundBrush = value;
                RaisePropertyChanged(nameof(BackgroundBrush));
            }
        }

        /// <summary>
        /// Set only for pins that support remote control; it stays null otherwise, which the
        /// null-conditional call in the IoType setter allows.
        /// </summary>
        public System.Action IrOutputStatusChange { get; set; }
    }
}
