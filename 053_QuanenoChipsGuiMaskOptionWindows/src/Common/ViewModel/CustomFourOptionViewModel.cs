/*
 * Adds a fourth option's label, enabled flag and tooltip on top of the three-option view model,
 * and each setter notifies the view only on a real change. CustomFiveOptionViewModel builds on
 * this class.
 */
namespace Quaneno.Chips.Gui.MaskOptionWindows.Common.ViewModel
{
    /// <summary>
    /// The three-option group with a fourth radio button.
    /// </summary>
    public class CustomFourOptionViewModel : CustomThreeOptionViewModel
    {
        private string _optionFourText;
        /// <summary>
        /// Starts enabled; the owner clears it to grey out the fourth button.
        /// </summary>
        private bool _optionFourEnabled = true;
        private string _optionFourTooltip;

        public string OptionFourText
        {
            get { return _optionFourText; }
            set
            {
                // Skipping equal values keeps two-way bindings from echoing the same change back.
                if (_optionFourText == value) return;
                _optionFourText = value;
                RaisePropertyChanged(nameof(OptionFourText));
            }
        }

        public bool OptionFourEnabled
        {
            get { return _optionFourEnabled; }
            set
            {
                if (_optionFourEnabled == value) return;
                _optionFourEnabled = value;
                RaisePropertyChanged(nameof(OptionFourEnabled));
            }
        }

        public string OptionFourTooltip
        {
            get { return _optionFourTooltip; }
            set
            {
                if (_optionFourTooltip == value) return;
                _optionFourTooltip = value;
                RaisePropertyChanged(nameof(OptionFourTooltip));
            }
        }
    }
}
