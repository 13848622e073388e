/*
 * Holds the oscillator panel's state: the high and low oscillator modes, the high IRC clock,
 * per-frequency enable flags and a VDD 4.5 V flag. The four frequency flags start true, so every
 * clock choice is enabled until an owner turns some off, while IsVdd45V starts false. Only HighIrc
 * has a side effect beyond notification, and every other setter just compares, stores and
 * announces.
 */
using GalaSoft.MvvmLight;
using Quaneno.Core;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNX1.ViewModel.UserControls
{
    /// <summary>
    /// The oscillator panel: the high and low oscillator modes and the high IRC clock, with the
    /// clocks the body allows. HighIrcChangedAction runs after each real change of HighIrc.
    /// </summary>
    public class OscOptionsViewModel : ViewModelBase
    {
        private OscMode _highOsc;
        private OscMode _lowOsc;
        private SystemClock _highIrc;
        /// <summary>
        /// Enable flags for the 16, 32, 40 and 48 MHz choices. They are set from outside and are
        /// not linked to HighIrc here.
        /// </summary>
        private bool _is16MHzEnabled = true;
        private bool _is32MHzEnabled = true;
        private bool _is40MHzEnabled = true;
        private bool _is48MHzEnabled = true;
        /// <summary>
        /// Starts false. The class stores it but does not use it to change any other property.
        /// </summary>
        private bool _isVdd45V;

        public OscMode HighOsc
        {
            get { return _highOsc; }
            set
            {
                if (_highOsc == value) return;
                _highOsc = value;
                RaisePropertyChanged(nameof(HighOsc));
            }
        }

        public OscMode LowOsc
        {
            get { return _lowOsc; }
            set
            {
                if (_lowOsc == value) return;
                _lowOsc = value;
                RaisePropertyChanged(nameof(LowOsc));
            }
        }

        public SystemClock HighIrc
        {
            get { return _highIrc; }
            set
            {
                if (_highIrc == value) return;
                _highIrc = value;
                // The action is invoked after RaisePropertyChanged, so a handler reading HighIrc
                // sees the new value and the view has already been told. A null action is skipped.
                RaisePropertyChanged(nameof(HighIrc));
                HighIrcChangedAction?.Invoke();
            }
        }

        public bool Is16MHzEnabled
        {
            get { return _is16MHzEnabled; }
            set
            {
                if (_is16MHzEnabled == value) return;
                _is16MHzEnabled = value;
                RaisePropertyChanged(nameof(Is16MHzEnabled));
            }
        }

        public bool Is32MHzEnabled
        {
            get { return _is32MHzEnabled; }
            set
            {
                if (_is32MHzEnabled == value) return;
                _is32MHzEnabled = value;
                RaisePropertyChanged(nameof(Is32MHzEnabled));
            }
        }

        public bool Is40MHzEnabled
        {
            get { return _is40MHzEnabled; }
            set
            {
                if (_is40MHzEnabled == value) return;
                _is40MHzEnabled = value;
                RaisePropertyChanged(nameof(Is40MHzEnabled));
            }
        }

        public bool Is48MHzEnabled
        {
            get { return _is48MHzEnabled; }
            set
            {
                if (_is48MHzEnabled == value) return;
                _is48MHzEnabled = value;
                RaisePropertyChanged(nameof(Is48MHzEnabled));
            }
        }

        public bool IsVdd45V
        {
            get { return _isVdd45V; }
            set
            {
                if (_isVdd45V == value) return;
                _isVdd45V = value;
                RaisePropertyChanged(nameof(IsVdd45V));
            }
        }

        /// <summary>
        /// A single callback slot. Assigning it replaces any earlier handler rather than adding
        /// another one.
        /// </summary>
        public System.Action HighIrcChangedAction { get; set; }
    }
}
