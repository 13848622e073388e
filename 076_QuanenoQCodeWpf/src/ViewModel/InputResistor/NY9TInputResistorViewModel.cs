/*
 * Builds the NY9T resistor screen with one IoResistorViewModel per direct-input, direct-output or
 * unused pin, except the ground pin. Each row offers the weak/strong choices from one static
 * table. Rows are loaded from the pin's stored direction and resistor argument. Unlike the NX1
 * screen, no handler links rows, so each pin's choice stays independent.
 */
using Quaneno.QCode.Core;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Quaneno.QCode.Wpf.ViewModel.InputResistor
{
    internal class NY9TInputResistorViewModel : GalaSoft.MvvmLight.ViewModelBase
    {
        /// <summary>
        /// Shared by every instance and given to each row as its Options.
        /// </summary>
        private static Dictionary<IOArgumentType, string> _options = new Dictionary<IOArgumentType, string> {
                { IOArgumentType.WEAK, "Weak (1M Ohm)"},
                { IOArgumentType.STRONG, "Strong (100K Ohm)" }
            };
        private ObservableCollection<IoResistorViewModel> _pins;

        public NY9TInputResistorViewModel(IoPinManager manager)
        {
            var ct = 1;
            var cs = new ObservableCollection<IoResistorViewModel>();
            foreach (var pin in manager.GetPins(IOPinUsedType.GpioInput, IOPinUsedType.GpioOutput, IOPinUsedType.None))
            {
                // Ground is skipped even when the manager lists it among these usages.
                if (!pin.Equals(IoPin.GND))
                {
                    var pArg = null as Dictionary<string, object>;
                    var used = manager.GetPin(pin, out pArg);
                    var vm = new IoResistorViewModel(pin) 
                    {
                        Options = _options
                    };

                    // The counter only advances for rows that are added, so numbers stay
                    // consecutive from 1 with ground left out.
                    vm.No = ct++;
                    this.InitArgs(vm, used, pArg);
                    cs.Add(vm);
                }
            }
            this.Pins = cs;
        }

        public ObservableCollection<IoResistorViewModel> Pins
        {
            get => this._pins;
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

            // Only a stored value of type IOArgumentType is applied; Options was set above, so the
            // row's InputResistor setter can find its text.
            if (args.ContainsKey(IoDirectTokens.RESISTOR) && args[IoDirectTokens.RESISTOR] is IOArgumentType)
            {
                vm.InputResistor = (IOArgumentType)args[IoDirectTokens.RESISTOR];
            }
        }


    }
}
