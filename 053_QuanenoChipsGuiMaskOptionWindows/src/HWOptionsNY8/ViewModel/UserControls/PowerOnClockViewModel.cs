/*
 * Backs a power-on clock option control: a PowerOnClock selection, two caption strings for the
 * high- and low-frequency choices, and the control's Visibility. Callers fill in the captions and
 * the selection, and the view reads them through bindings. Every setter skips an unchanged value,
 * so PropertyChanged fires only when a value actually differs.
 */
using Quaneno.Core;
using GalaSoft.MvvmLight;
using System.Windows;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel.UserControls
{
    public class PowerOnClockViewModel : ViewModelBase
    {
        PowerOnClock _powerOnClock;
        string _highFreqText;
        string _lowFreqText;
        /// <summary>
        /// Starts at Visibility.Visible, the enum's zero value, so the control shows until a caller
        /// collapses or hides it.
        /// </summary>
        Visibility _controlVisibility;

        public PowerOnClock PowerOnClock
        {
            get { return _powerOnClock; }
            set
            {
                if (_powerOnClock == value)
                {
                    return;
                }
                _powerOnClock = value;
                this.RaisePropertyChanged("PowerOnClock");
            }
        }
        public string HighFreqText
        {
            get { return _highFreqText; }
            set
            {
                // Strings compare by content here, so setting the same text again, or null after
                // null, raises nothing.
                if (_highFreqText == value)
                {
                    return;
                }
                _highFreqText = value;
                this.RaisePropertyChanged("HighFreqText");
            }
        }
        public string LowFreqText
        {
            get { return _lowFreqText; }
            set
            {
                if (_lowFreqText == value)
                {
                    return;
                }
                _lowFreqText = value;
                this.RaisePropertyChanged("LowFreqText");
            }
        }
        public Visibility ControlVisibility
        {
            get { return _controlVisibility; }
            set
            {
                if (_controlVisibility == value)
                {
                    return;
                }
                _controlVisibility = value;
                this.RaisePropertyChanged("ControlVisibility");
            }
        }
    }
}
