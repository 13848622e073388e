/*
 * Adds a third option's label and enabled flag, plus tooltips for options one to three, to the
 * two-option view model. The four- and five-option models derive from this class, so these
 * tooltips serve every larger group. Each setter stores the value and raises PropertyChanged
 * through RaisePropertyChanged only when the value differs.
 */
namespace Quaneno.Chips.Gui.MaskOptionWindows.Common.ViewModel
{
    /// <summary>
    /// The two-option group with a third radio button, and a tooltip for each button.
    /// </summary>
    public class CustomThreeOptionViewModel : CustomTwoOptionViewModel
    {
        private string _optionThreeText;
        /// <summary>
        /// Starts enabled, so the third button is usable until the owner turns it off.
        /// </summary>
        private bool _optionThreeEnabled = true;
        /// <summary>
        /// The tooltips stay null until the owner sets them.
        /// </summary>
        private string _optionOneTooltip;
        private string _optionTwoTooltip;
        private string _optionThreeTooltip;

        public string OptionThreeText
        {
            get { return _optionThreeText; }
            set
            {
                if (_optionThreeText == value) return;
                _optionThreeText = value;
                RaisePropertyChanged(nameof(OptionThreeText));
            }
        }

        public bool OptionThreeEnabled
        {
            get { return _optionThreeEnabled; }
            set
            {
                if (_optionThreeEnabled == value) return;
                _optionThreeEnabled = value;
                RaisePropertyChanged(nameof(OptionThreeEnabled));
            }
        }

        public string OptionOneTooltip
        {
            get { return _optionOneTooltip; }
            set
            {
                // Equal values return early, so setting the same tooltip again raises nothing.
                if (_optionOneTooltip == value) return;
                _optionOneTooltip = value;
                RaisePropertyChanged(nameof(OptionOneTooltip));
            }
        }

        public string OptionTwoTooltip
        {
            get { return _optionTwoTooltip; }
            set
            {
                if (_optionTwoTooltip == value) return;
                _optionTwoTooltip = value;
                RaisePropertyChanged(nameof(OptionTwoTooltip));
            }
        }

        public string OptionThreeTooltip
        {
            get { return _optionThreeTooltip; }
            set
            {
                if (_optionThreeTooltip == value) return;
                _optionThreeTooltip = value;
                RaisePropertyChanged(nameof(OptionThreeTooltip));
            }
        }
    }
}
