/*
 * Holds one voltage choice whose getter reports V_3_3 only when that is stored, and V5_0
 * otherwise.
 */
using GalaSoft.MvvmLight;
using Quaneno.QCode.Core;

namespace Quaneno.QCode.Wpf.ViewModel.Option.Voltage
{
    internal class VoltageViewModel : ViewModelBase
    {
        private VoltageMode _voltage = VoltageMode.V5_0;
        public VoltageMode Voltage
        {
            // For example, a stored Disable still reads back as V5_0.
            get => _voltage == VoltageMode.V_3_3 ? _voltage : VoltageMode.V5_0;
            set
            {
                if (_voltage == value) return;
                _voltage = value;
                RaisePropertyChanged(nameof(Voltage));
            }
        }
    }
}
