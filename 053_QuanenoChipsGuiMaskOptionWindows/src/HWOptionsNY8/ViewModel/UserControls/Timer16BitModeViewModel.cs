/*
 * Backs a timer 16-bit mode control: a header string, an OptionSwitch for the mode, an enable flag
 * and the control's Visibility. Each setter stores a changed value and raises PropertyChanged
 * under the property's name, and an equal assignment returns early and notifies nothing.
 */
using Quaneno.Core;
using GalaSoft.MvvmLight;
using System.Windows;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel.UserControls
{
    public class Timer16BitModeViewModel : ViewModelBase
    {
        string _headerText;
        OptionSwitch _timer16BitMode;
        /// <summary>
        /// Starts false, so IsEnabled reads false until a caller sets it. The property here is
        /// IsEnabled, not IsEnable as in the sibling view models, so bindings must use this
        /// spelling.
        /// </summary>
        bool _isEnabled;
        /// <summary>
        /// Defaults to Visibility.Visible, the enum's zero value.
        /// </summary>
        Visibility _controlVisibility;

        public string HeaderText
        {
            get { return _headerText; }
            set
            {
                if (_headerText == value)
                {
                    return;
                }
                _headerText = value;
                this.RaisePropertyChanged("HeaderText");
            }
        }
        public OptionSwitch Timer16BitMode
        {
            get { return _timer16BitMode; }
            set
            {
                if (_timer16BitMode == value)
                {
                    return;
                }
                _timer16BitMode = value;
                this.RaisePropertyChanged("Timer16BitMode");
            }
        }
        public bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                if (_isEnabled == value)
                {
                    return;
                }
                _isEnabled = value;
                this.RaisePropertyChanged("IsEnabled");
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
