/*
 * Holds one VoltageType for binding. The setter stores the value and raises PropertyChanged only
 * when it differs, and the field starts at the enum's default value.
 */
using GalaSoft.MvvmLight;
using Quaneno.QCode.Core;

namespace Quaneno.QCode.Wpf.ViewModel.InputVoltage
{
    /// <summary>
    /// The input voltage level of the I/O pins.
    /// </summary>
    class InputVoltageViewModel : ViewModelBase
    {
        private VoltageType _mode;

        public VoltageType Mode
        {
            get => _mode;
            set
            {
                if (_mode != value)
                {
                    _mode = value;
                    RaisePropertyChanged(nameof(Mode));
                }
            }
        }
    }
}
