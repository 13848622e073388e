/*
 * Holds the bindable state of the Xtl32 speed-up option: the switch, the control's visibility, an
 * enable flag and the option's display name. Each raises PropertyChanged only on a real change.
 */
using Quaneno.Core;
using GalaSoft.MvvmLight;
using System.Windows;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel.UserControls
{
    public class Xtl32SpeedUpViewModel : ViewModelBase
    {
        private OptionSwitch _xtl32SpeedUp;

        public OptionSwitch Xtl32SpeedUp
        {
            get
            {
                return _xtl32SpeedUp;
            }
            set
            {
                if (_xtl32SpeedUp == value) return;
                _xtl32SpeedUp = value;
                RaisePropertyChanged("Xtl32SpeedUp");
            }
        }
        /// <summary>
        /// Starts Visible, the enum's zero value.
        /// </summary>
        private Visibility _controlVisibility;

        public Visibility ControlVisibility
        {
            get
            {
                return _controlVisibility;
            }
            set
            {
                if (_controlVisibility == value) return;
                _controlVisibility = value;
                RaisePropertyChanged("ControlVisibility");
            }
        }
        /// <summary>
        /// Starts false, so the option is disabled until something sets it true; the switch setter
        /// does not update it.
        /// </summary>
        private bool _isEnable;

        public bool IsEnable
        {
            get
            {
                return _isEnable;
            }
            set
            {
                if (_isEnable == value) return;
                _isEnable = value;
                RaisePropertyChanged("IsEnable");
            }
        }
        /// <summary>
        /// Default display text; the setter lets an owner replace it.
        /// </summary>
        private string _optionName = "E__LXT Backup Control";

        public string OptionName
        {
            get
            {
                return _optionName;
            }
            set
            {
                if (_optionName == value) return;
                _optionName = value;
                RaisePropertyChanged("OptionName");
            }
        }


        public Xtl32SpeedUpViewModel()
        {

        }
    }
}
