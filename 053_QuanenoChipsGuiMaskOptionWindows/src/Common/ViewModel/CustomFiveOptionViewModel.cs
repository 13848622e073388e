/*
 * Adds a fifth option's label, enabled flag and tooltip to the four-option view model; each setter
 * raises PropertyChanged only when the value really changes.
 */
namespace Quaneno.Chips.Gui.MaskOptionWindows.Common.ViewModel
{
    /// <summary>
    /// The four-option group with a fifth radio button.
    /// </summary>
    public class CustomFiveOptionViewModel : CustomFourOptionViewModel
    {
        private string _optionFiveText;
        /// <summary>
        /// Starts enabled, like the other options, until the owner turns it off.
        /// </summary>
        private bool _optionFiveEnabled = true;
        private string _optionFiveTooltip;

        public string OptionFiveText
        {
            get { return _optionFiveText; }
            set
            {
                // String == compares contents, so setting the same text again, or null over null,
                // sends no notification.
                if (_optionFiveText == value) return;
                _optionFiveText = value;
                RaisePropertyChanged(nameof(OptionFiveText));
            }
        }

        public bool OptionFiveEnabled
        {
            get { return _optionFiveEnabled; }
            set
            {
                if (_optionFiveEnabled == value) return;
                _optionFiveEnabled = value;
                RaisePropertyChanged(nameof(OptionFiveEnabled));
            }
        }

        public string OptionFiveTooltip
        {
            get { return _optionFiveTooltip; }
            set
            {
                if (_optionFiveTooltip == value) return;
                _optionFiveTooltip = value;
                RaisePropertyChanged(nameof(OptionFiveTooltip));
            }
        }
    }
}
