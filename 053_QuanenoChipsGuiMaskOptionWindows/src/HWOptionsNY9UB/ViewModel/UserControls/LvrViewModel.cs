/*
 * Holds the Lvr enable switch, the Lvr voltage and whether the voltage control is shown. The NY9UB
 * option window fills all three in Load and reads the first two back in Save. Each setter returns
 * early on an unchanged value, so bound controls are notified only on a real change.
 */
using System.Windows;
using Quaneno.Core;
using GalaSoft.MvvmLight;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY9UB.ViewModel.UserControls
{
    public class LvrViewModel : ViewModelBase
    {
        private OptionSwitch _lvrEnable;
        public OptionSwitch LvrEnable
        {
            get => _lvrEnable;
            set
            {
                if (_lvrEnable == value)
                {
                    return;
                }

                _lvrEnable = value;
                RaisePropertyChanged();
            }
        }

        private LvrVoltage _lvrVoltage;
        public LvrVoltage LvrVoltage
        {
            get => _lvrVoltage;
            set
            {
                if (_lvrVoltage == value)
                {
                    return;
                }

                _lvrVoltage = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// The NY9UB option view model sets this to Collapsed on every load, so the voltage control
        /// stays hidden there while LvrVoltage is still saved.
        /// </summary>
        private Visibility _voltageVisibility;
        public Visibility VoltageVisibility
        {
            get => _voltageVisibility;
            set
            {
                if (_voltageVisibility == value)
                {
                    return;
                }

                _voltageVisibility = value;
                RaisePropertyChanged();
            }
        }
    }
}
