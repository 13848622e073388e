/*
 * Holds the state that one Enable/Disable radio panel binds to. Each setter returns early when the
 * value is unchanged; otherwise it stores the value and raises PropertyChanged. Option also runs
 * EnableStatusChanged afterwards, with the new value already stored, so the owner's handler can
 * read it.
 */
using System.Windows;
using GalaSoft.MvvmLight;
using Quaneno.Core;

namespace Quaneno.Chips.Gui.MaskOptionWindows.Common.ViewModel
{
    /// <summary>
    /// A titled Enable/Disable pair of radio buttons. EnableStatusChanged runs after each real
    /// change of Option.
    /// </summary>
    public class EnableDisableViewModel : ViewModelBase
    {
        private string _headerText;
        /// <summary>
        /// Starts at default(OptionSwitch), so a first assignment equal to that value raises
        /// nothing and does not run EnableStatusChanged; the handler fires only once the choice
        /// moves away from it.
        /// </summary>
        private OptionSwitch _option;
        private OptionSwitch _defaultOption;
        /// <summary>
        /// The panel starts enabled and visible; IsEnable is separate from Option and is only
        /// raised to the view.
        /// </summary>
        private bool _isEnable = true;
        private Visibility _controlVisibility = Visibility.Visible;

        public string HeaderText
        {
            get { return _headerText; }
            set
            {
                if (_headerText == value) return;
                _headerText = value;
                RaisePropertyChanged(nameof(HeaderText));
            }
        }

        /// <summary>
        /// Setting the same value again does nothing and does not run EnableStatusChanged.
        /// </summary>
        public OptionSwitch Option
        {
            get { return _option; }
            set
            {
                if (_option == value) return;
                _option = value;
                RaisePropertyChanged(nameof(Option));
                EnableStatusChanged?.Invoke();
            }
        }

        /// <summary>
        /// The choice the view marks as the chip's default.
        /// </summary>
        public OptionSwitch DefaultOption
        {
            get { return _defaultOption; }
            set
            {
                if (_defaultOption == value) return;
                _defaultOption = value;
                RaisePropertyChanged(nameof(DefaultOption));
            }
        }

        public bool IsEnable
        {
            get { return _isEnable; }
            set
            {
                if (_isEnable == value) return;
                _isEnable = value;
                RaisePropertyChanged(nameof(IsEnable));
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
        /// Assigned by the owner; while it is null, a change of Option only raises PropertyChanged.
        /// </summary>
        public System.Action EnableStatusChanged { get; set; }
    }
}
