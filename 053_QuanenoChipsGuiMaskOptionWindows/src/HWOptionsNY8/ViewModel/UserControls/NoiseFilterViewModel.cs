/*
 * Holds three independent bindable values for a noise filter panel: the chosen option switch, a
 * reference default, and a GUI enable flag. Each setter ignores an unchanged value. Otherwise it
 * stores the new value and raises a change notification by property name. No setter touches
 * another property.
 */
using Quaneno.Core;
using GalaSoft.MvvmLight;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel.UserControls
{
    public class NoiseFilterViewModel : ViewModelBase
    {
        /*-------------- set option --------------*/
        public OptionSwitch IsNoiseFilterEnable
        {
            get { return _isNoiseFilterEnable; }
            set
            {
                // The equality guard stops repeated assignments of the same value from raising
                // extra notifications.
                if (_isNoiseFilterEnable == value) { return; }
                _isNoiseFilterEnable = value;
                RaisePropertyChanged(() => IsNoiseFilterEnable);
            }
        }

        /*---------- used for reference ----------*/
        public OptionSwitch DefaultOption
        {
            get { return _defaultOption; }
            set
            {
                if (_defaultOption == value) { return; }
                _defaultOption = value;
                RaisePropertyChanged(() => DefaultOption);
            }
        }

        /*---------- used for Gui control ----------*/
        public bool IsEnable
        {
            get { return _isEnable; }
            set
            {
                if (_isEnable == value) { return; }
                _isEnable = value;
                RaisePropertyChanged(() => IsEnable);
            }
        }

        /// <summary>
        /// The chosen switch has no initializer, so it starts at its enum's zero value. The
        /// reference default starts at On, and IsEnable starts at false.
        /// </summary>
        private OptionSwitch _isNoiseFilterEnable;
        private OptionSwitch _defaultOption = OptionSwitch.On;
        private bool _isEnable;
    }
}
