/*
 * Holds the PWM current choice, the label for the large setting and the panel's visibility; each
 * setter notifies the view only on a real change.
 */
using System.Windows;
using GalaSoft.MvvmLight;

namespace Quaneno.Chips.Gui.MaskOptionWindows.Common.ViewModel
{
    /// <summary>
    /// The Normal/Large PWM current panel; LargeText names the larger current of the chip.
    /// </summary>
    public class PwmCurrentOptionViewModel : ViewModelBase
    {
        private PwmCurrent _pwmCurrent;
        /// <summary>
        /// Null until the owner sets the label for its chip.
        /// </summary>
        private string _largeText;
        /// <summary>
        /// Visible until the owner hides the panel.
        /// </summary>
        private Visibility _pwmCurrentVisibility = Visibility.Visible;

        public PwmCurrent PwmCurrent
        {
            get { return _pwmCurrent; }
            set
            {
                // Equal values return early, so no PropertyChanged is raised.
                if (_pwmCurrent == value) return;
                _pwmCurrent = value;
                RaisePropertyChanged(nameof(PwmCurrent));
            }
        }

        public string LargeText
        {
            get { return _largeText; }
            set
            {
                if (_largeText == value) return;
                _largeText = value;
                RaisePropertyChanged(nameof(LargeText));
            }
        }

        public Visibility PwmCurrentVisibility
        {
            get { return _pwmCurrentVisibility; }
            set
            {
                if (_pwmCurrentVisibility == value) return;
                _pwmCurrentVisibility = value;
                RaisePropertyChanged(nameof(PwmCurrentVisibility));
            }
        }
    }
}
