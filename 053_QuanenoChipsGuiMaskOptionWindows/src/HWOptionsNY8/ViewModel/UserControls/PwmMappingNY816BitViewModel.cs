/*
 * Backs a PWM mapping selector with up to three choices, each with a name, a tooltip image path
 * and an enable flag, plus an OptionSelect choice and a third-column width. Setting
 * CurrentBodyName builds each tooltip path from the template, using that name and the matching
 * choice name, so the choice names must be set first. Setting Option notifies bindings and then
 * runs OptionChangedAction. Setting ThirdVisibility also sets ThirdColumnWidth, which keeps the
 * third choice's grid column in step with whether it is shown.
 */
using Quaneno.Chips.Gui.MaskOptionWindows.Common.ViewModel;
using GalaSoft.MvvmLight;
using System;
using System.Windows;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel.UserControls
{
    public class PwmMappingNY816BitViewModel: ViewModelBase
    {
        /// <summary>
        /// A format template with two slots: {0} takes CurrentBodyName and {1} takes a choice name,
        /// and the relative path starts two directory levels up before entering a Resource folder.
        /// </summary>
        const string ImagePathTemplate = @"..\..\Resource\{0}_PWMMapping_{1}.jpg";
        OptionSelect _option;
        string _firstBodyName;
        string _firstTooltipImagePath;
        /// <summary>
        /// All three enable flags start true, so every choice is enabled until a caller clears one.
        /// </summary>
        bool _firstBodyEnabled = true;
        string _secondBodyName;
        string _secondTooltipImagePath;
        bool _secondBodyEnabled = true;
        string _thirdBodyName;
        string _thirdTooltipImagePath;
        bool _thirdBodyEnabled = true;
        /// <summary>
        /// Starts Visible, the enum's zero value, while _thirdColumnWidth starts at the GridLength
        /// default. Setting ThirdVisibility to Visible first therefore returns early and does not
        /// apply the star width.
        /// </summary>
        Visibility _thirdVisibility;
        string _currentBodyName;
        GridLength _thirdColumnWidth;

        public OptionSelect Option
        {
            get { return _option; }
            set
            {
                if (_option == value)
                {
                    return;
                }
                _option = value;
                this.RaisePropertyChanged("Option");
                // Runs after the store and notification, so the callback sees the new Option, and
                // it is skipped when no callback is assigned.
                OptionChangedAction?.Invoke();
            }
        }
        public string FirstBodyName
        {
            get { return _firstBodyName; }
            set
            {
                if (_firstBodyName == value)
                {
                    return;
                }
                _firstBodyName = value;
                this.RaisePropertyChanged("FirstBodyName");
            }
        }
        public string FirstTooltipImagePath
        {
            get { return _firstTooltipImagePath; }
            set
            {
                if (_firstTooltipImagePath == value)
                {
                    return;
                }
                _firstTooltipImagePath = value;
                this.RaisePropertyChanged("FirstTooltipImagePath");
            }
        }
        public bool FirstBodyEnabled
        {
            get { return _firstBodyEnabled; }
            set
            {
                if (_firstBodyEnabled == value)
                {
                    return;
                }
                _firstBodyEnabled = value;
                this.RaisePropertyChanged("FirstBodyEnabled");
            }
        }
        public string SecondBodyName
        {
            get { return _secondBodyName; }
            set
            {
                if (_secondBodyName == value)
                {
                    return;
                }
                _secondBodyName = value;
                this.RaisePropertyChanged("SecondBodyName");
            }
        }
        public string SecondTooltipImagePath
        {
            get { return _secondTooltipImagePath; }
            set
            {
                if (_secondTooltipImagePath == value)
                {
                    return;
                }
                _secondTooltipImagePath = value;
                this.RaisePropertyChanged("SecondTooltipImagePath");
            }
        }
        public bool SecondBodyEnabled
        {
            get { return _secondBodyEnabled; }
            set
            {
                if (_secondBodyEnabled == value)
                {
                    return;
                }
                _secondBodyEnabled = value;
                this.RaisePropertyChanged("SecondBodyEnabled");
            }
        }
        public string ThirdBodyName
        {
            get { return _thirdBodyName; }
            set
            {
                if (_thirdBodyName == value)
                {
                    return;
                }
                _thirdBodyName = value;
                this.RaisePropertyChanged("ThirdBodyName");
            }
        }
        public string ThirdTooltipImagePath
        {
            get { return _thirdTooltipImagePath; }
            set
            {
                if (_thirdTooltipImagePath == value)
                {
                    return;
                }
                _thirdTooltipImagePath = value;
                this.RaisePropertyChanged("ThirdTooltipImagePath");
            }
        }
        public bool ThirdBodyEnabled
        {
            get { return _thirdBodyEnabled; }
            set
            {
                if (_thirdBodyEnabled == value)
                {
                    return;
                }
                _thirdBodyEnabled = value;
                this.RaisePropertyChanged("ThirdBodyEnabled");
            }
        }
        public Visibility ThirdVisibility
        {
            get { return _thirdVisibility; }
            set
            {
                if (_thirdVisibility == value)
                {
                    return;
                }
                _thirdVisibility = value;
                this.RaisePropertyChanged("ThirdVisibility");
                // Only Collapsed gives Auto, while Visible and Hidden both give 1* star, so a
                // Hidden third choice still takes its equal share of the width. The assignment
                // goes through the ThirdColumnWidth setter, which raises its own notification.
                ThirdColumnWidth = _thirdVisibility == Visibility.Collapsed ?
                    GridLength.Auto :
                    new GridLength(1, GridUnitType.Star);
            }
        }
        public string CurrentBodyName
        {
            get { return _currentBodyName; }
            set
            {
                if (_currentBodyName == value)
                {
                    return;
                }
                // Raises no PropertyChanged for CurrentBodyName itself, and only the path setters
                // below notify, once for each path they change.
                _currentBodyName = value;
                // Each path is rebuilt only when both names are non-empty, and otherwise the old
                // path stays. For example, CurrentBodyName "A" with FirstBodyName "B" gives
                // ..\..\Resource\A_PWMMapping_B.jpg.
                if (!String.IsNullOrEmpty(_currentBodyName) && !String.IsNullOrEmpty(_firstBodyName))
	            {
                    FirstTooltipImagePath = string.Format(ImagePathTemplate, _currentBodyName, _firstBodyName);
	            }
                if (!String.IsNullOrEmpty(_currentBodyName) && !String.IsNullOrEmpty(_secondBodyName))
	            {
                    SecondTooltipImagePath = string.Format(ImagePathTemplate, _currentBodyName, _secondBodyName);
	            }
                // Paths follow only changes of CurrentBodyName, so renaming a choice afterwards
                // keeps its path built from the old name until CurrentBodyName changes again.
                if (!String.IsNullOrEmpty(_currentBodyName) && !String.IsNullOrEmpty(_thirdBodyName))
	            {
                    ThirdTooltipImagePath = string.Format(ImagePathTemplate, _currentBodyName, _thirdBodyName);
	            }
            }
        }
        public GridLength ThirdColumnWidth
        {
            get { return _thirdColumnWidth; }
            set
            {
                if (_thirdColumnWidth == value)
                {
                    return;
                }
                _thirdColumnWidth = value;
                this.RaisePropertyChanged("ThirdColumnWidth");
            }
        }
        /// <summary>
        /// Assigned by the owner and invoked after each real change of Option.
        /// </summary>
        public System.Action OptionChangedAction { get; set; }
    }
}
