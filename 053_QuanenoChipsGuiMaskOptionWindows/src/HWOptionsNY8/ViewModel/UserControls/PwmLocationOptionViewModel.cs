/*
 * Backs a PWM location control: an OptionSwitch for whether PWM sits at its default location, an
 * enable flag and the control's Visibility. Each setter stores a changed value and raises
 * PropertyChanged, and an equal assignment returns early without notifying.
 */
using Quaneno.Core;
using GalaSoft.MvvmLight;
using System.Windows;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel.UserControls
{
    public class PwmLocationOptionViewModel : ViewModelBase
    {
        OptionSwitch _pwmAtDefaultLocation;
        /// <summary>
        /// Starts false, so IsEnable reads false until a caller sets it.
        /// </summary>
        bool _isEnable;
        /// <summary>
        /// Defaults to Visibility.Visible, the enum's zero value.
        /// </summary>
        Visibility _controlVisibility;

        public OptionSwitch PwmAtDefaultLocation
        {
            get { return _pwmAtDefaultLocation; }
            set
            {
                // Returns before the store when the switch is unchanged, so no notification goes
                // out.
                if (_pwmAtDefaultLocation == value)
                {
                    return;
                }
                _pwmAtDefaultLocation = value;
                this.RaisePropertyChanged("PwmAtDefaultLocation");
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
