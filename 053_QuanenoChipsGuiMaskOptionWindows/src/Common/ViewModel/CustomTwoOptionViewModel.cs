/*
 * Holds the state that one two-option radio panel binds to. Every setter compares the new value
 * with the stored one and returns early when they match, so PropertyChanged fires only on a real
 * change. Option is the only setter that does more: after storing the value and raising its event,
 * it runs OptionChangedAction, which the owner assigns to react to the user's choice. The owner
 * pushes in the texts, enable flags, visibility and default choice, and these are only raised to
 * the view.
 */
using System.Windows;
using GalaSoft.MvvmLight;

namespace Quaneno.Chips.Gui.MaskOptionWindows.Common.ViewModel
{
    /// <summary>
    /// A titled group of two radio buttons. The owner sets the texts, the default choice and the
    /// selection; OptionChangedAction runs after each real change of Option.
    /// </summary>
    public class CustomTwoOptionViewModel : ViewModelBase
    {
        private string _headerText;
        private string _optionOneText;
        private string _optionTwoText;
        /// <summary>
        /// Both options, the group and its visibility start switched on, so the owner sets these
        /// only to switch something off.
        /// </summary>
        private bool _optionOneEnabled = true;
        private bool _optionTwoEnabled = true;
        private bool _controlEnabled = true;
        private Visibility _controlVisibility = Visibility.Visible;
        /// <summary>
        /// Starts as 0, which names no OptionSelect member, so even the first assignment of
        /// OptionOne counts as a change and runs OptionChangedAction.
        /// </summary>
        private OptionSelect _option;
        private OptionSelect _defaultOption;

        public string HeaderText
        {
            get { return _headerText; }
            set
            {
                // String == compares contents, so assigning an equal text raises nothing; null to
                // null also counts as equal.
                if (_headerText == value) return;
                _headerText = value;
                RaisePropertyChanged(nameof(HeaderText));
            }
        }

        public string OptionOneText
        {
            get { return _optionOneText; }
            set
            {
                if (_optionOneText == value) return;
                _optionOneText = value;
                RaisePropertyChanged(nameof(OptionOneText));
            }
        }

        public string OptionTwoText
        {
            get { return _optionTwoText; }
            set
            {
                if (_optionTwoText == value) return;
                _optionTwoText = value;
                RaisePropertyChanged(nameof(OptionTwoText));
            }
        }

        public bool OptionOneEnabled
        {
            get { return _optionOneEnabled; }
            set
            {
                if (_optionOneEnabled == value) return;
                _optionOneEnabled = value;
                RaisePropertyChanged(nameof(OptionOneEnabled));
            }
        }

        public bool OptionTwoEnabled
        {
            get { return _optionTwoEnabled; }
            set
            {
                if (_optionTwoEnabled == value) return;
                _optionTwoEnabled = value;
                RaisePropertyChanged(nameof(OptionTwoEnabled));
            }
        }

        /// <summary>
        /// Enables or disables the whole group; the per-option flags apply on top of it.
        /// </summary>
        public bool ControlEnabled
        {
            get { return _controlEnabled; }
            set
            {
                if (_controlEnabled == value) return;
                _controlEnabled = value;
                RaisePropertyChanged(nameof(ControlEnabled));
            }
        }

        public Visibility ControlVisibility
        {
            get { return _controlVisibility; }
            set
            {
                if (_controlVisibility == value) return;
                _controlVisibility = value;
                RaisePropertyChanged(nameof(ControlVisibility));
            }
        }

        /// <summary>
        /// The chosen option. Setting the same value again does nothing and does not run
        /// OptionChangedAction.
        /// </summary>
        public OptionSelect Option
        {
            get { return _option; }
            set
            {
                if (_option == value) return;
                // The field is stored and the event raised before the callback, so
                // OptionChangedAction already reads the new Option.
                _option = value;
                RaisePropertyChanged(nameof(Option));
                OptionChangedAction?.Invoke();
            }
        }

        /// <summary>
        /// The option the view marks as the chip's default.
        /// </summary>
        public OptionSelect DefaultOption
        {
            get { return _defaultOption; }
            set
            {
                if (_defaultOption == value) return;
                _defaultOption = value;
                RaisePropertyChanged(nameof(DefaultOption));
            }
        }

        /// <summary>
        /// Assigned by the owner and may stay null, in which case a change of Option only raises
        /// PropertyChanged.
        /// </summary>
        public System.Action OptionChangedAction { get; set; }
    }
}
