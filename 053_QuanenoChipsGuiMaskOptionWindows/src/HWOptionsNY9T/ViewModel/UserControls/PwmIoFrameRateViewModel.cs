/*
 * Holds the PWM I/O frame-rate choice, its low and high label texts, and a visibility for the
 * group. Every setter skips equal values and raises a property notification. Only PwmIoFrameRate
 * goes further and passes the new value to PwmIoFrameRateChangeAction, so the owner learns of each
 * real change.
 */
using System;
using System.Windows;
using GalaSoft.MvvmLight;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY9T.ViewModel.UserControls
{
    public class PwmIoFrameRateViewModel : ViewModelBase
    {
        private string _lowFrameRateText;
        public string LowFrameRateText
        {
            get => _lowFrameRateText;
            set
            {
                if (_lowFrameRateText == value)
                {
                    return;
                }
                _lowFrameRateText = value;
                RaisePropertyChanged(nameof(LowFrameRateText));
            }
        }

        private string _highFrameRateText;
        public string HighFrameRateText
        {
            get => _highFrameRateText;
            set
            {
                if (_highFrameRateText == value)
                {
                    return;
                }
                _highFrameRateText = value;
                RaisePropertyChanged(nameof(HighFrameRateText));
            }
        }

        private HighLowFrameRate _pwmIoFrameRate;
        public HighLowFrameRate PwmIoFrameRate
        {
            get => _pwmIoFrameRate;
            set
            {
                if (value == _pwmIoFrameRate)
                {
                    return;
                }
                _pwmIoFrameRate = value;
                RaisePropertyChanged(nameof(PwmIoFrameRate));
                // Invoked after the notification and only when the value actually changed, so
                // assigning the current value again reaches no handler.
                PwmIoFrameRateChangeAction?.Invoke(value);
            }
        }

        private Visibility _pwmIoFrameRateVisibility;
        public Visibility PwmIoFrameRateVisibility
        {
            get => _pwmIoFrameRateVisibility;
            set
            {
                if (value == _pwmIoFrameRateVisibility)
                {
                    return;
                }

                _pwmIoFrameRateVisibility = value;
                RaisePropertyChanged(nameof(PwmIoFrameRateVisibility));
            }
        }

        /// <summary>
        /// Optional. When it is unset, frame-rate changes are still stored and notified, but
        /// nothing else reacts.
        /// </summary>
        public Action<HighLowFrameRate> PwmIoFrameRateChangeAction { get; set; }
    }
}
