/*
 * Holds the IR frequency choice, the visibility of the 500 kHz choice and the panel's enable flag;
 * each setter notifies the view only when its value changes.
 */
using System.Windows;
using GalaSoft.MvvmLight;
using Quaneno.Core;

namespace Quaneno.Chips.Gui.MaskOptionWindows.Common.ViewModel
{
    /// <summary>
    /// The IR frequency panel; Freq500Visibility shows or hides its 500 kHz choice.
    /// </summary>
    public class IrFrequencyOptionViewModel : ViewModelBase
    {
        private IrFreq _irFrequency;
        /// <summary>
        /// Visible by default; the owner hides the 500 kHz choice where it does not apply.
        /// </summary>
        private Visibility _freq500Visibility = Visibility.Visible;
        private bool _isEnable = true;

        public IrFreq IrFrequency
        {
            get { return _irFrequency; }
            set
            {
                // Enum values compare by value, so setting the current frequency again raises
                // nothing.
                if (_irFrequency == value) return;
                _irFrequency = value;
                RaisePropertyChanged(nameof(IrFrequency));
            }
        }

        public Visibility Freq500Visibility
        {
            get { return _freq500Visibility; }
            set
            {
                if (_freq500Visibility == value) return;
                _freq500Visibility = value;
                RaisePropertyChanged(nameof(Freq500Visibility));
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
