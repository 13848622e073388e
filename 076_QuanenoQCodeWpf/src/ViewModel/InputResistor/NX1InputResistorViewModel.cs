/*
 * Builds the NX1 resistor screen with one IoResistorViewModel per pin the manager reports as
 * direct input, direct output or unused. All rows offer the weak/strong choices from one static
 * table. Each row is loaded from the pin's stored arguments, then subscribed. After that, a
 * resistor change on any row is copied to every row on the same port whose Feet falls in the same
 * block of eight.
 */
using Quaneno.QCode.Core;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace Quaneno.QCode.Wpf.ViewModel.InputResistor
{
    internal class NX1InputResistorViewModel : GalaSoft.MvvmLight.ViewModelBase
    {
        /// <summary>
        /// Shared by every instance; each row gets this same dictionary as its Options.
        /// </summary>
        private static Dictionary<IOArgumentType, string> _options = new Dictionary<IOArgumentType, string> {
                { IOArgumentType.WEAK, "Weak (1M Ohm)"},
                { IOArgumentType.STRONG, "Strong (100K Ohm)" }
            };
        private ObservableCollection<IoResistorViewModel> _pins;

        /// <summary>
        /// Lists each direct-input, direct-output or unused pin, numbered from 1, with its stored
        /// resistor; a change of one pin's choice is carried to its group.
        /// </summary>
        public NX1InputResistorViewModel(IoPinManager manager)
        {
            var ct = 1;
            var cs = new ObservableCollection<IoResistorViewModel>();
            foreach (var pin in manager.GetPins(IOPinUsedType.GpioInput, IOPinUsedType.GpioOutput, IOPinUsedType.None))
            {
                var used = manager.GetPin(pin, out Dictionary<string, object> args);
                var vm = new IoResistorViewModel(pin) { Options = _options, No = ct++ };
                // Stored values are loaded before the handler is attached on the next line, so
                // loading does not spread a choice to the pin's group.
                this.InitArgs(vm, used, args);
                vm.PropertyChanged += Vm_PropertyChanged;
                cs.Add(vm);
            }
            this.Pins = cs;
        }

        private void Vm_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var item = sender as IoResistorViewModel;
            if (e.PropertyName == nameof(item.Resistor))
            {
                // Groups by block of eight: Feet 10 gives 10 / 8 = 1, matching Feet 8 to 15 on the
                // same port, while Feet 7 gives 0.
                var feet = item.Pin.Feet / 8;
                foreach (var ite in this.Pins)
                {
                    if (ite.Pin.Port == item.Pin.Port && ite.Pin.Feet / 8 == feet)
                    {
                        // Copies the display string, so every row in the group ends up with the
                        // same text as the changed row.
                        ite.Resistor.Current = item.Resistor.Current;
                    }
                }
            }
        }

        public ObservableCollection<IoResistorViewModel> Pins { get => _pins;
            set
            {
                if (this._pins == value) return;
                this._pins = value;
                this.RaisePropertyChanged(nameof(Pins));
            }
        }

        private void InitArgs(IoResistorViewModel vm, IOPinUsedType used, Dictionary<string, object> args)
        {
            vm.Direct = used;
            // Unused pins are shown as outputs.
            if (vm.Direct == IOPinUsedType.None)
            {
                vm.Direct = IOPinUsedType.GpioOutput;
            }

            // A stored value that is not an IOArgumentType is ignored, and the row keeps its
            // default.
            if (args.ContainsKey(IoDirectTokens.RESISTOR) && args[IoDirectTokens.RESISTOR] is IOArgumentType)
            {
                vm.InputResistor = (IOArgumentType)args[IoDirectTokens.RESISTOR];
            }
        }
    }
}
