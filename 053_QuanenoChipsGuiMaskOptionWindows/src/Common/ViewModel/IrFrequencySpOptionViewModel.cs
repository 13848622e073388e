/*
 * Holds the selected IR frequency and the panel's enable flag, and notifies the view only when
 * either one changes.
 */
using GalaSoft.MvvmLight;
using Quaneno.Core;

namespace Quaneno.Chips.Gui.MaskOptionWindows.Common.ViewModel
{
    /// <summary>
    /// The IR frequency panel of the chips with their own list of frequencies.
    /// </summary>
    public class IrFrequencySpOptionViewModel : ViewModelBase
    {
        private IrFreq _selectedFrequency;
        /// <summary>
        /// The panel starts enabled.
        /// </summary>
        private bool _isEnable = true;

        public IrFreq SelectedFrequency
        {
            get { return _selectedFrequency; }
            set
            {
                // Equal frequencies return before the notification, so two-way binding does not
                // loop.
                if (_selectedFrequency == value) return;
                _selectedFrequency = value;
                RaisePropertyChanged(nameof(SelectedFrequency));
            }
        }

        public bool IsEnable
        {
            get { return _isEnable; }
            set
            {
                if (_isEnable == value) return;
                _isEnable = value;
                RaisePropertyChanged(nameof(IsEnable));
            }
        }
    }
}
