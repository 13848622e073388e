/*
 * Holds the state of a system clock panel: the selected clock, the clock shown as default, and the
 * text of the low and high choices. Each setter returns early when the new value equals the stored
 * one, so PropertyChanged fires only on a real change. A binding that writes back the same value
 * therefore causes no further notification.
 */
using GalaSoft.MvvmLight;

namespace Quaneno.Chips.Gui.MaskOptionWindows.Common.ViewModel
{
    /// <summary>
    /// The low/high system clock panel; the owner names both clocks.
    /// </summary>
    public class SystemClockOptionViewModel : ViewModelBase
    {
        private SysClock _systemClock;
        private SysClock _defaultOption;
        /// <summary>
        /// Label texts that the owner supplies. They stay null until it sets them, because nothing
        /// here computes them.
        /// </summary>
        private string _lowClockText;
        private string _highClockText;

        public SysClock SystemClock
        {
            get { return _systemClock; }
            set
            {
                // A repeated assignment of the current clock is silent. Only a different clock is
                // stored and announced.
                if (_systemClock == value) return;
                _systemClock = value;
                RaisePropertyChanged(nameof(SystemClock));
            }
        }

        /// <summary>
        /// The clock the view marks as the chip's default.
        /// </summary>
        public SysClock DefaultOption
        {
            get { return _defaultOption; }
            set
            {
                if (_defaultOption == value) return;
                _defaultOption = value;
                RaisePropertyChanged(nameof(DefaultOption));
            }
        }

        public string LowClockText
        {
            get { return _lowClockText; }
            set
            {
                if (_lowClockText == value) return;
                _lowClockText = value;
                RaisePropertyChanged(nameof(LowClockText));
            }
        }

        public string HighClockText
        {
            get { return _highClockText; }
            set
            {
                if (_highClockText == value) return;
                _highClockText = value;
                RaisePropertyChanged(nameof(HighClockText));
            }
        }
    }
}
