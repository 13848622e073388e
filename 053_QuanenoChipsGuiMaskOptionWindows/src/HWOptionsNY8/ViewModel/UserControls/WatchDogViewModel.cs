/*
 * Holds the bindable watchdog settings: an on/off switch, two support flags, the event choice, the
 * time base and the event row's visibility. Each setter returns early on an unchanged value and
 * otherwise raises PropertyChanged by name. No property affects another, so keeping them
 * consistent is up to whatever sets them.
 */
using Quaneno.Core;
using GalaSoft.MvvmLight;
using System.Windows;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel.UserControls
{
    public class WatchDogViewModel : ViewModelBase
    {
        /// <summary>
        /// Starts at OptionSwitch's zero value, since no initializer is given.
        /// </summary>
        private OptionSwitch _isWatchDogEnable;

        public OptionSwitch IsWatchDogEnable
        {
            get
            {
                return _isWatchDogEnable;
            }
            set
            {
                if (_isWatchDogEnable == value) return;
                _isWatchDogEnable = value;
                RaisePropertyChanged("IsWatchDogEnable");
            }
        }
        /// <summary>
        /// Both support flags start true and change only when assigned from outside.
        /// </summary>
        private bool _supportWdtDisabled = true;

        public bool SupportWdtDisabled
        {
            get
            {
                return _supportWdtDisabled;
            }
            set
            {
                if (_supportWdtDisabled == value) return;
                _supportWdtDisabled = value;
                RaisePropertyChanged("SupportWdtDisabled");
            }
        }
        private bool _supportWdtInterrupt = true;

        public bool SupportWdtInterrupt
        {
            get
            {
                return _supportWdtInterrupt;
            }
            set
            {
                if (_supportWdtInterrupt == value) return;
                _supportWdtInterrupt = value;
                RaisePropertyChanged("SupportWdtInterrupt");
            }
        }
        /// <summary>
        /// WatchDogEvent and WatchDogTimeBase also start at their enums' zero values.
        /// </summary>
        private WdtEvent _watchDogEvent;

        public WdtEvent WatchDogEvent
        {
            get
            {
                return _watchDogEvent;
            }
            set
            {
                if (_watchDogEvent == value) return;
                _watchDogEvent = value;
                RaisePropertyChanged("WatchDogEvent");
            }
        }
        private TimeBase _watchDogTimeBase;

        public TimeBase WatchDogTimeBase
        {
            get
            {
                return _watchDogTimeBase;
            }
            set
            {
                if (_watchDogTimeBase == value) return;
                _watchDogTimeBase = value;
                RaisePropertyChanged("WatchDogTimeBase");
            }
        }
        /// <summary>
        /// Starts Visible, the Visibility enum's zero value.
        /// </summary>
        private Visibility _wdtEventVisibility;

        public Visibility WdtEventVisibility
        {
            get
            {
                return _wdtEventVisibility;
            }
            set
            {
                if (_wdtEventVisibility == value) return;
                _wdtEventVisibility = value;
                RaisePropertyChanged("WdtEventVisibility");
            }
        }


        /// <summary>
        /// Empty; all defaults come from the field initializers.
        /// </summary>
        public WatchDogViewModel()
        {

        }
    }
}
