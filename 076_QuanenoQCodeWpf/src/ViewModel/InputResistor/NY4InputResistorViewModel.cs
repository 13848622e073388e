using Quaneno.QCode.Core;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Quaneno.QCode.Wpf.ViewModel.InputResistor
{
    /// <summary>
    /// NY4 pull-up screen holding only the pin rows; it adds no grouping of its own.
    /// </summary>
    internal class NY4InputResistorViewModel : GalaSoft.MvvmLight.ViewModelBase
    {
        private ObservableCollection<IoResistorViewModel> _pins;

        /// <summary>
        /// Lists each direct-input, direct-output or unused pin, numbered from 1, offering the
        /// given resistor choices; unused pins show as outputs.
        /// </summary>
        public static NY4InputResistorViewModel Create(IoPinManager manager, Dictionary<IOArgumentType, string> options)
        {
            var ct = 1;
            var cs = new ObservableCollection<IoResistorViewModel>();
            foreach (var pin in manager.GetPins(IOPinUsedType.GpioInput, IOPinUsedType.GpioOutput, IOPinUsedType.None))
            {
                var used = manager.GetPin(pin, out Dictionary<string, object> args);
                var vm = new IoResistorViewModel(pin)
                {
                    Options = options,
                    No = ct++,
                    Direct = used == IOPinUsedType.None ? IOPinUsedType.GpioOutput : used,
                };
                if (args != null && args.TryGetValue(IoDirectTokens.RESISTOR, out var resistor) && resistor is IOArgumentType)
                {
                    vm.InputResistor = (IOArgumentType)resistor;
                }
                cs.Add(vm);
            }
            return new NY4InputResistorViewModel { Pins = cs };
        }

        public ObservableCollection<IoResistorViewModel> Pins { get => _pins;
            set
            {
                if (this._pins == value) return;
                this._pins = value;
                this.RaisePropertyChanged(nameof(Pins));
            }
        }
    }
}
