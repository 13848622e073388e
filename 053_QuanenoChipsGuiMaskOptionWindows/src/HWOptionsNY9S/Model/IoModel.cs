/*
 * Holds bindable state for one named entry of the hardware options view: a name, an IoType, an
 * OptionSwitch, five Visibility values and a background brush. Each setter stores its value and
 * raises PropertyChanged through MvvmLight's ViewModelBase, which takes the property name from the
 * calling member. Changing IoType also passes the current PinName to an owner-supplied callback,
 * so PinName should be set before IoType or the callback sees the old or null name.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Media;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY9S.ViewModel;
using Quaneno.Core;
using GalaSoft.MvvmLight;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY9S.Model
{
    public class IoModel : ViewModelBase
    {
        private string _pinName;
        /// <summary>
        /// Only a change made through the IoType setter triggers IoTypeChangeAction; writing this
        /// field directly would bypass both the notification and the callback.
        /// </summary>
        private IoType _ioType;
        private OptionSwitch _tScanEnable;

        /// <summary>
        /// These are stored and notified independently; nothing in this class links them to IoType,
        /// so they change only when set from outside.
        /// </summary>
        private Visibility _openDrainVisibility;
        private Visibility _outputLowVisibility;
        private Visibility _outputHighVisibility;
        private Visibility _floatingVisibility;
        private Visibility _pullHighVisibility;

        private Brush _backgroundBrush;

        public string PinName
        {
            get => _pinName;
            set
            {
                // Equality guard: assigning the current value raises no PropertyChanged, which
                // avoids redundant binding updates.
                if (_pinName == value) return;
                _pinName = value;
                RaisePropertyChanged();
            }
        }

        public IoType IoType
        {
            get => _ioType;
            set
            {
                // Because of this guard, assigning the same IoType again fires neither the
                // notification nor the callback.
                if (_ioType == value) return;
                _ioType = value;
                RaisePropertyChanged();
                // Runs after the notification, so bound views already show the new IoType when the
                // callback runs; the null-conditional skips it when no callback is assigned.
                IoTypeChangeAction?.Invoke(PinName);
            }
        }

        public OptionSwitch TScanEnable
        {
            get => _tScanEnable;
            set
            {
                if (_tScanEnable == value) return;
                _tScanEnable = value;
                RaisePropertyChanged();
            }
        }

        public Visibility OpenDrainVisibility
        {
            get => _openDrainVisibility;
            set
            {
                if (_openDrainVisibility == value) return;
                _openDrainVisibility = value;
                RaisePropertyChanged();
            }
        }

        public Visibility OutputLowVisibility
        {
            get => _outputLowVisibility;
            set
            {
                if (_outputLowVisibility == value) return;
                _outputLowVisibility = value;
                RaisePropertyChanged();
            }
        }

        public Visibility OutputHighVisibility
        {
            get => _outputHighVisibility;
            set
            {
                if (_outputHighVisibility == value) return;
                _outputHighVisibility = value;
                RaisePropertyChanged();
            }
        }

        public Visibility FloatingVisibility
        {
            get => _floatingVisibility;
            set
            {
                if (_floatingVisibility == value) return;
                _floatingVisibility = value;
                RaisePropertyChanged();
            }
        }

        public Visibility PullHighVisibility
        {
            get => _pullHighVisibility;
            set
            {
                if (_pullHighVisibility == value) return;
                _pullHighVisibility = value;
                RaisePropertyChanged();
            }
        }

        public Brush BackgroundBrush
        {
            get => _backgroundBrush;
            set
            {
                // Unlike the other setters there is no equality check, so assigning the same brush
                // still raises PropertyChanged.
                _backgroundBrush = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// The callback receives only the pin name, not this model or the new IoType.
        /// </summary>
        public Action<string> IoTypeChangeAction { get; set; }
    }
}
