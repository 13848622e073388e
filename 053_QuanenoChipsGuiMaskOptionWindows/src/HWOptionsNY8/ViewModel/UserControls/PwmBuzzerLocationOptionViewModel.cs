/*
 * Backs a control with two OptionSwitch values, one for PWM at Pb2 and one for the buzzer at Pb2,
 * plus an enable flag and a Visibility. The two switches are separate fields, and no code here
 * ties them together, so any rule between them belongs to the caller. Each setter raises
 * PropertyChanged only for a changed value.
 */
using Quaneno.Core;
using GalaSoft.MvvmLight;
using System.Windows;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel.UserControls
{
    public class PwmBuzzerLocationOptionViewModel : ViewModelBase
    {
        OptionSwitch _pwmAtPb2;
        OptionSwitch _buzzerAtPb2;
        /// <summary>
        /// Starts false, so IsEnable reads false until a caller sets it.
        /// </summary>
        bool _isEnable;
        /// <summary>
        /// Defaults to Visibility.Visible, the enum's zero value, until assigned.
        /// </summary>
        Visibility _controlVisibility;

        public OptionSwitch PwmAtPb2
        {
            get { return _pwmAtPb2; }
            set
            {
                if (_pwmAtPb2 == value)
                {
                    return;
                }
                _pwmAtPb2 = value;
                this.RaisePropertyChanged("PwmAtPb2");
            }
        }
        public OptionSwitch BuzzerAtPb2
        {
            get { return _buzzerAtPb2; }
            set
            {
                if (_buzzerAtPb2 == value)
                {
                    return;
                }
                _buzzerAtPb2 = value;
                this.RaisePropertyChanged("BuzzerAtPb2");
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
