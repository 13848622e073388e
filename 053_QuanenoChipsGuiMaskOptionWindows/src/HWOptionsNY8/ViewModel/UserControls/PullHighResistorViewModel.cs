/*
 * Backs a pull-high resistor option group: a header string, a PullHighR strength selection and the
 * group's Visibility. Each property compares, stores, and then raises PropertyChanged with a name
 * string. That string must match the property's name for bindings to refresh.
 */
using Quaneno.Core;
using GalaSoft.MvvmLight;
using System.Windows;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel.UserControls
{
    public class PullHighResistorViewModel: ViewModelBase
    {
        string _groupHeaderText;
        PullHighR _pullHighStrength;
        Visibility _controlVisibility;

        public string GroupHeaderText
        {
            get { return _groupHeaderText; }
            set
            {
                if (_groupHeaderText == value)
                {
                    return;
                }
                _groupHeaderText = value;
                this.RaisePropertyChanged("GroupHeaderText");
            }
        }
        public PullHighR PullHighStrength
        {
            get { return _pullHighStrength; }
            set
            {
                // An equal value returns before the store, so re-selecting the current strength
                // sends no change notification.
                if (_pullHighStrength == value)
                {
                    return;
                }
                _pullHighStrength = value;
                this.RaisePropertyChanged("PullHighStrength");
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
