/*
 * Holds the state behind one IR location option control: an OptionSwitch value, a flag for whether
 * the control can be edited, and the control's Visibility. Each setter stores a new value and
 * raises PropertyChanged through the MvvmLight ViewModelBase, so a bound view refreshes. Assigning
 * the value already held returns early and raises nothing.
 */
using Quaneno.Core;
using GalaSoft.MvvmLight;
using System.Windows;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel.UserControls
{
    public class IrLocationOptionViewModel : ViewModelBase
    {
        OptionSwitch _irAtDefaultLocation;
        /// <summary>
        /// A bool field starts false, so IsEnable reads false until a caller sets it to true.
        /// </summary>
        bool _isEnable;
        /// <summary>
        /// Starts at Visibility.Visible, the enum's zero value, until a caller assigns another
        /// value.
        /// </summary>
        Visibility _controlVisibility;

        public OptionSwitch IrAtDefaultLocation
        {
            get { return _irAtDefaultLocation; }
            set
            {
                if (_irAtDefaultLocation == value)
                {
                    return;
                }
                _irAtDefaultLocation = value;
                this.RaisePropertyChanged("IrAtDefaultLocation");
            }
        }
        public bool IsEnable
        {
            get { return _isEnable; }
            set
            {
                if (_isEnable == value)
                {
                    return;
                }
                _isEnable = value;
                this.RaisePropertyChanged("IsEnable");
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
