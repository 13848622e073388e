/*
 * Holds a base-timer selection and three display texts: a header, a short label and a long label.
 * Each setter compares the new value with the stored one and returns on a match; otherwise it
 * stores the value and raises its notification. Strings are compared by value, so assigning equal
 * text raises nothing. Nothing here links the texts to the selection, and no callback reports
 * changes.
 */
using GalaSoft.MvvmLight;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY9T.ViewModel.UserControls
{
    public class BaseTimerViewModel : ViewModelBase
    {
        private string _baseTimeHeaderText;
        public string BaseTimeHeaderText
        {
            get => _baseTimeHeaderText;
            set
            {
                if (_baseTimeHeaderText == value)
                {
                    return;
                }
                _baseTimeHeaderText = value;
                RaisePropertyChanged(nameof(BaseTimeHeaderText));
            }
        }

        private string _baseTimeShortText;

        public string BaseTimeShortText
        {
            get => _baseTimeShortText;
            set
            {
                if (_baseTimeShortText == value)
                {
                    return;
                }
                _baseTimeShortText = value;
                RaisePropertyChanged(nameof(BaseTimeShortText));
            }
        }

        private string _baseTimeLongText;
        public string BaseTimeLongText
        {
            get => _baseTimeLongText;
            set
            {
                if (_baseTimeLongText == value)
                {
                    return;
                }
                _baseTimeLongText = value;
                RaisePropertyChanged(nameof(BaseTimeLongText));
            }
        }

        /// <summary>
        /// Changing this value updates no text, so whatever sets it must also set any labels it
        /// needs.
        /// </summary>
        private BaseTimer _baseTimerSelection;

        public BaseTimer BaseTimerSelection
        {
            get => _baseTimerSelection;
            set
            {
                if (_baseTimerSelection == value)
                {
                    return;
                }
                _baseTimerSelection = value;
                RaisePropertyChanged(nameof(BaseTimerSelection));
            }
        }
    }
}
