/*
 * Holds the bindable state of one I/O pin on a mask option screen: its name, three mode enums, a
 * set of option flags, a Visibility value for each option group, label text and a background
 * brush. It derives from MvvmLight's ViewModelBase. Every setter except BackgroundBrush returns
 * early when the value is unchanged; otherwise it stores the value and raises PropertyChanged
 * under the property's name so WPF bindings refresh. Two setters do more: turning
 * IsAnalogInputEnabled off also clears IsAnalogInput, and a real change of AdcPwmEnable calls the
 * AdcPwmSelectionChanged callback with this pin so its owner can react.
 */
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel.UserControls;
using Quaneno.Core;
using GalaSoft.MvvmLight;
using System;
using System.Windows;
using System.Windows.Media;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.Model
{
    /// <summary>
    /// One instance describes one pin. The class keeps no list of pins and no link to other pins,
    /// so any rule spanning several pins lives outside it, reached through AdcPwmSelectionChanged
    /// or by setting these properties directly.
    /// </summary>
    public class IoModel : ViewModelBase
    {
        private string _pinName;
        private IoType _ioType;
        private SinkType _sinkType;
        private DriveSinkType _driveSinkType;
        private bool _isAnalogInput;
        /// <summary>
        /// Starts true while IsAnalogInput starts false, so a new pin allows analog input without
        /// having it selected.
        /// </summary>
        private bool _isAnalogInputEnabled = true;
        private bool _isSinkEnable;
        private bool _isSmallSinkEnable;
        private bool _isLargeDrive;
        /// <summary>
        /// The PWM, buzzer, ADC PWM and reset enable flags start true; the remaining bools start
        /// false by the language default.
        /// </summary>
        private bool _isPwmEnabled = true;
        private bool _isBuzzerEnabled = true;
        /// <summary>
        /// AdcPwmEnable and IsAdcPwmEnabled are separate flags with separate notifications. Only
        /// the first triggers AdcPwmSelectionChanged, and neither setter writes the other.
        /// </summary>
        private bool _adcPwmEnable = true;
        private bool _isAdcPwmEnabled;
        /// <summary>
        /// Starts as an empty string rather than null, so a binding shows blank text and code
        /// reading Functions gets a string until something assigns null.
        /// </summary>
        private string _functions = string.Empty;
        private bool _isResetEnabled = true;
        /// <summary>
        /// Visibility fields without an initializer start as Visibility.Visible, the enum's zero
        /// value, so each of those option groups is shown on a new pin until something collapses
        /// it.
        /// </summary>
        private Visibility _resetVisibility;
        private Visibility _irVisibility;
        private Visibility _instClockVisibility;
        private Visibility _pwmVisibility;
        private Visibility _buzzerVisibility;
        private Visibility _sinkVisibility;
        private Visibility _smallSinkVisibility;
        private Visibility _smallDriveSinkVisibility;
        /// <summary>
        /// One of only two Visibility fields that start Collapsed; the other is the ultra
        /// drive/super sink one below.
        /// </summary>
        private Visibility _sinkDriveVisibility = Visibility.Collapsed;
        private Visibility _ultraDriveSinkVisibility;
        private Visibility _superDriveSinkVisibility;
        private Visibility _largeDriveUltraSinkVisibility;
        private Visibility _ultraDriveLargeSinkVisibility;
        /// <summary>
        /// Starts Collapsed like the sink/drive one above, so these two groups stay hidden until
        /// set to Visible.
        /// </summary>
        private Visibility _ultraDriveSuperSinkVisibility = Visibility.Collapsed;
        private Visibility _analogVisibility;
        private Visibility _driveVisibility;
        private Visibility _adcPwmVisibility;
        private string _cmpOpaText;
        /// <summary>
        /// Starts null; until assigned, a binding to BackgroundBrush receives no brush.
        /// </summary>
        private Brush _backgroundBrush;

        /// <summary>
        /// Each setter passes its property name as a literal string. Renaming a property without
        /// updating that string leaves bindings to the new name without notifications.
        /// </summary>
        public string PinName
        {
            get
            {
                return _pinName;
            }
            set
            {
                // String == compares contents, so assigning an equal string held in a different
                // instance raises nothing.
                if (_pinName == value) return;
                _pinName = value;
                RaisePropertyChanged("PinName");
            }
        }
        /// <summary>
        /// IoType, SinkType and DriveSinkType start at their enum's zero value, since their fields
        /// have no initializer.
        /// </summary>
        public IoType IoType
        {
            get
            {
                return _ioType;
            }
            set
            {
                if (_ioType == value) return;
                _ioType = value;
                RaisePropertyChanged("IoType");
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
                if (_sinkType == value) return;
                _sinkType = value;
                RaisePropertyChanged("SinkType");
            }
        }
        public DriveSinkType DriveSinkType
        {
            get
            {
                return _driveSinkType;
            }
            set
            {
                if (_driveSinkType == value) return;
                _driveSinkType = value;
                RaisePropertyChanged("DriveSinkType");
            }
        }
        public bool IsAnalogInput
        {
            get
            {
                return _isAnalogInput;
            }
            set
            {
                if (_isAnalogInput == value) return;
                _isAnalogInput = value;
                RaisePropertyChanged("IsAnalogInput");
            }
        }
        /// <summary>
        /// Gates IsAnalogInput. Example: with both true, setting this to false raises
        /// IsAnalogInputEnabled, then sets IsAnalogInput to false through its setter, which raises
        /// IsAnalogInput. Setting this back to true leaves IsAnalogInput false.
        /// </summary>
        public bool IsAnalogInputEnabled
        {
            get
            {
                return _isAnalogInputEnabled;
            }
            set
            {
                if (_isAnalogInputEnabled == value) return;
                _isAnalogInputEnabled = value;
                RaisePropertyChanged("IsAnalogInputEnabled");
                // Reads the field just written, so the clearing runs only on a change to false.
                // Because of the early return above, assigning false while already false does
                // nothing.
                if (!_isAnalogInputEnabled)
                {
                    // Goes through the property rather than the field so listeners also get the
                    // IsAnalogInput notification. That setter skips the write if the value was
                    // already false.
                    IsAnalogInput = false;
                }
            }
        }
        public bool IsSinkEnable
        {
            get
            {
                return _isSinkEnable;
            }
            set
            {
                if (_isSinkEnable == value) return;
                _isSinkEnable = value;
                RaisePropertyChanged("IsSinkEnable");
            }
        }
        public bool IsSmallSinkEnable
        {
            get
            {
                return _isSmallSinkEnable;
            }
            set
            {
                if (_isSmallSinkEnable == value) return;
                _isSmallSinkEnable = value;
                RaisePropertyChanged("IsSmallSinkEnable");
            }
        }
        public bool IsLargeDrive
        {
            get
            {
                return _isLargeDrive;
            }
            set
            {
                if (_isLargeDrive == value) return;
                _isLargeDrive = value;
                RaisePropertyChanged("IsLargeDrive");
            }
        }
        public bool IsPwmEnabled
        {
            get
            {
                return _isPwmEnabled;
            }
            set
            {
                if (_isPwmEnabled == value) return;
                _isPwmEnabled = value;
                RaisePropertyChanged("IsPwmEnabled");
            }
        }
        public bool IsBuzzerEnabled
        {
            get
            {
                return _isBuzzerEnabled;
            }
            set
            {
                if (_isBuzzerEnabled == value) return;
                _isBuzzerEnabled = value;
                RaisePropertyChanged("IsBuzzerEnabled");
            }
        }
        /// <summary>
        /// Starts true. A change raises AdcPwmEnable first and then calls the callback, so a
        /// handler reading this pin sees the new value and bindings have already been notified.
        /// </summary>
        public bool AdcPwmEnable
        {
            get
            {
                return _adcPwmEnable;
            }
            set
            {
                if (_adcPwmEnable == value) return;
                _adcPwmEnable = value;
                RaisePropertyChanged("AdcPwmEnable");
                // The ?. call makes an unassigned callback a no-op. The callback receives this
                // instance, which lets one handler serve many pins. An exception thrown by the
                // handler leaves this setter after the field has already changed.
                AdcPwmSelectionChanged?.Invoke(this);
            }
        }
        /// <summary>
        /// Starts false and, unlike AdcPwmEnable, has no callback; only a PropertyChanged
        /// notification follows a change.
        /// </summary>
        public bool IsAdcPwmEnabled
        {
            get
            {
                return _isAdcPwmEnabled;
            }
            set
            {
                if (_isAdcPwmEnabled == value) return;
                _isAdcPwmEnabled = value;
                RaisePropertyChanged("IsAdcPwmEnabled");
            }
        }
        public string Functions
        {
            get
            {
                return _functions;
            }
            set
            {
                if (_functions == value) return;
                _functions = value;
                RaisePropertyChanged("Functions");
            }
        }
        public bool IsResetEnabled
        {
            get
            {
                return _isResetEnabled;
            }
            set
            {
                if (_isResetEnabled == value) return;
                _isResetEnabled = value;
                RaisePropertyChanged("IsResetEnabled");
            }
        }
        /// <summary>
        /// Each Visibility property below is a plain stored value. Nothing in this class derives
        /// one from the flags or enums, and repeating the current value raises no notification.
        /// </summary>
        public Visibility ResetVisibility
        {
            get
            {
                return _resetVisibility;
            }
            set
            {
                if (_resetVisibility == value) return;
                _resetVisibility = value;
                RaisePropertyChanged("ResetVisibility");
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
                if (_irVisibility == value) return;
                _irVisibility = value;
                RaisePropertyChanged("IrVisibility");
            }
        }
        public Visibility InstClockVisibility
        {
            get
            {
                return _instClockVisibility;
            }
            set
            {
                if (_instClockVisibility == value) return;
                _instClockVisibility = value;
                RaisePropertyChanged("InstClockVisibility");
            }
        }
        public Visibility PwmVisibility
        {
            get
            {
                return _pwmVisibility;
            }
            set
            {
                if (_pwmVisibility == value) return;
                _pwmVisibility = value;
                RaisePropertyChanged("PwmVisibility");
            }
        }
        public Visibility BuzzerVisibility
        {
            get
            {
                return _buzzerVisibility;
            }
            set
            {
                if (_buzzerVisibility == value) return;
                _buzzerVisibility = value;
                RaisePropertyChanged("BuzzerVisibility");
            }
        }
        public Visibility SinkVisibility
        {
            get
            {
                return _sinkVisibility;
            }
            set
            {
                if (_sinkVisibility == value) return;
                _sinkVisibility = value;
                RaisePropertyChanged("SinkVisibility");
            }
        }
        public Visibility SmallSinkVisibility
        {
            get
            {
                return _smallSinkVisibility;
            }
            set
            {
                if (_smallSinkVisibility == value) return;
                _smallSinkVisibility = value;
                RaisePropertyChanged("SmallSinkVisibility");
            }
        }
        public Visibility SmallDriveSinkVisibility
        {
            get
            {
                return _smallDriveSinkVisibility;
            }
            set
            {
                if (_smallDriveSinkVisibility == value) return;
                _smallDriveSinkVisibility = value;
                RaisePropertyChanged("SmallDriveSinkVisibility");
            }
        }
        public Visibility SinkDriveVisibility
        {
            get
            {
                return _sinkDriveVisibility;
            }
            set
            {
                if (_sinkDriveVisibility == value) return;
                _sinkDriveVisibility = value;
                RaisePropertyChanged("SinkDriveVisibility");
            }
        }
        public Visibility UltraDriveSinkVisibility
        {
            get
            {
                return _ultraDriveSinkVisibility;
            }
            set
            {
                if (_ultraDriveSinkVisibility == value) return;
                _ultraDriveSinkVisibility = value;
                RaisePropertyChanged("UltraDriveSinkVisibility");
            }
        }
        public Visibility SuperDriveSinkVisibility
        {
            get
            {
                return _superDriveSinkVisibility;
            }
            set
            {
                if (_superDriveSinkVisibility == value) return;
                _superDriveSinkVisibility = value;
                RaisePropertyChanged("SuperDriveSinkVisibility");
            }
        }
        public Visibility LargeDriveUltraSinkVisibility
        {
            get
            {
                return _largeDriveUltraSinkVisibility;
            }
            set
            {
                if (_largeDriveUltraSinkVisibility == value) return;
                _largeDriveUltraSinkVisibility = value;
                RaisePropertyChanged("LargeDriveUltraSinkVisibility");
            }
        }
        public Visibility UltraDriveLargeSinkVisibility
        {
            get
            {
                return _ultraDriveLargeSinkVisibility;
            }
            set
            {
                if (_ultraDriveLargeSinkVisibility == value) return;
                _ultraDriveLargeSinkVisibility = value;
                RaisePropertyChanged("UltraDriveLargeSinkVisibility");
            }
        }

        public Visibility UltraDriveSuperSinkVisibility
        {
            get
            {
                return _ultraDriveSuperSinkVisibility;
            }
            set
            {
                if (_ultraDriveSuperSinkVisibility == value) return;
                _ultraDriveSuperSinkVisibility = value;
                RaisePropertyChanged("UltraDriveSuperSinkVisibility");
            }
        }
        public Visibility AnalogVisibility
        {
            get
            {
                return _analogVisibility;
            }
            set
            {
                if (_analogVisibility == value) return;
                _analogVisibility = value;
                RaisePropertyChanged("AnalogVisibility");
            }
        }
        public Visibility DriveVisibility
        {
            get
            {
                return _driveVisibility;
            }
            set
            {
                if (_driveVisibility == value) return;
                _driveVisibility = value;
                RaisePropertyChanged("DriveVisibility");
            }
        }
        public Visibility AdcPwmVisibility
        {
            get
            {
                return _adcPwmVisibility;
            }
            set
            {
                if (_adcPwmVisibility == value) return;
                _adcPwmVisibility = value;
                RaisePropertyChanged("AdcPwmVisibility");
            }
        }
        /// <summary>
        /// Starts null, unlike Functions, so a binding shows nothing until it is set.
        /// </summary>
        public string CmpOpaText
        {
            get
            {
                return _cmpOpaText;
            }
            set
            {
                if (_cmpOpaText == value) return;
                _cmpOpaText = value;
                RaisePropertyChanged("CmpOpaText");
            }
        }
        /// <summary>
        /// Unlike the other properties, this setter has no equality check: assigning the same brush
        /// again still raises BackgroundBrush, so bound elements re-read it.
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
        /// An auto-property holding a single delegate rather than an event. Assigning it replaces
        /// any earlier handler instead of adding one, and null means no callback.
        /// </summary>
        public Action<IoModel> AdcPwmSelectionChanged
        {
            get; set;
        }
    }
}
