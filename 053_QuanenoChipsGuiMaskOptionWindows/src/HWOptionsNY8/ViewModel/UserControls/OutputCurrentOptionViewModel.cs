/*
 * Backs an output-current option control with three bindable values: header text, an
 * OutputCurrentType selection and the control's Visibility. Each setter compares the new value
 * with the stored one and returns early on a match. Otherwise it stores the value and raises
 * PropertyChanged under a name string, which must match the property's name for bindings to
 * refresh.
 */
using Quaneno.Core;
using GalaSoft.MvvmLight;
using System.Windows;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel.UserControls
{
    public class OutputCurrentOptionViewModel : ViewModelBase
    {
        string _headerText;
        OutputCurrentType _outputCurrent;
        Visibility _controlVisibility;

        public string HeaderText
        {
            get { return _headerText; }
            set
            {
                // String == compares contents, so assigning equal text raises no notification,
                // while null and empty count as different values.
                if (_headerText == value)
                {
                    return;
                }
                _headerText = value;
                this.RaisePropertyChanged("HeaderText");
            }
        }
        public OutputCurrentType OutputCurrent
        {
            get { return _outputCurrent; }
            set
            {
                if (_outputCurrent == value)
                {
                    return;
                }
                _outputCurrent = value;
                this.RaisePropertyChanged("OutputCurrent");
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
