/*
 * Exposes an InputVoltageLevel choice and the panel's visibility for data binding. Both setters
 * skip assignments that equal the current value, so bound views are notified only on real changes.
 */
using Quaneno.Core;
using GalaSoft.MvvmLight;
using System.Windows;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNX1.ViewModel.UserControls
{
    public class InputVoltageOptionViewModel : ViewModelBase
    {
        private InputVoltageLevel _inputVoltage;

        public InputVoltageLevel InputVoltage
        {
            get { return _inputVoltage; }
            set
            {
                if (_inputVoltage == value)
                    return;

                _inputVoltage = value;
                RaisePropertyChanged(nameof(InputVoltage));
            }
        }

        /// <summary>
        /// Starts at the enum's default value, which for Visibility is Visible.
        /// </summary>
        private Visibility _controlVisibility;

        public Visibility ControlVisibility
        {
            get => _controlVisibility;
            set
            {
                if (_controlVisibility == value)
                    return;

                _controlVisibility = value;
                RaisePropertyChanged(nameof(ControlVisibility));
            }


        }

    }
}
