/*
 * Builds the direct-key pin list for NY4 chips and tracks how many pins are inputs and how many
 * are outputs. CreateViewModelCollection takes the manager's pins used as GPIO input, GPIO output
 * or IGNORE, numbers them from 1, applies each pin's direction and saved arguments, and wraps the
 * list in a new view model. SetIOCount recounts from Pins.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using GalaSoft.MvvmLight;
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Project;

namespace Quaneno.QCode.Wpf.ViewModel.DirectKey.NY4
{
    class NY4DirectViewModel : ViewModelBase, iDirectViewModel
    {
        public static NY4DirectViewModel CreateViewModelCollection(IProject project)
        {
            var manager = project.IoPinManager;
            // No is sequential in the manager's order, starting at 1.
            var no = 1;
            var pins = new ObservableCollection<IoDirectViewModel>();
            foreach (var pin in manager.GetPins(
                IOPinUsedType.GpioInput,
                IOPinUsedType.GpioOutput,
                IOPinUsedType.IGNORE))
            {
                Dictionary<string, object> args;
                var direct = manager.GetPin(pin, out args);
                var viewModel = new NY4IOViewModel(pin) {No = no++};
                InitArgs(viewModel, direct, args);
                pins.Add(viewModel);
            }

            return new NY4DirectViewModel { Pins = pins };
        }

        private static void InitArgs(IoDirectViewModel vm ,IOPinUsedType used, Dictionary<string,object> args)
        {
            // Anything other than GPIO input, IGNORE included, is shown as output. Direction is
            // set before the arguments, so defaults that its change handler derives, such as
            // NY4IOViewModel's input type, are then overwritten by saved values.
            vm.Direct.Current = used == IOPinUsedType.GpioInput 
                ? IOPinUsedType.GpioInput
                : IOPinUsedType.GpioOutput;
            // With null args, the pin keeps only the defaults derived from its direction.
            if (args != null)
            {
                SetArgument(args, IoDirectTokens.INPUT, vm.InputType);
                SetArgument(args, IoDirectTokens.TRIGGER, vm.Trigger);
                SetArgument(args, IoDirectTokens.BUSY, vm.Busy);
                SetArgument(args, IoDirectTokens.INITIAL, vm.Initial);
            }
        }

        private static void SetArgument(Dictionary<string, object> args, string key, CellViewModel<IOArgumentType> vm)
        {
            // A missing key, or a value that is not an IOArgumentType, leaves the cell unchanged.
            if (!args.ContainsKey(key))
                return;
            var argValue = args[key];

            if (argValue is IOArgumentType)
            {
                var arg = (IOArgumentType)argValue;
                vm.Current = arg;
            }
        }

        /// <summary>
        /// Inputs are the pins whose direction is GPIO input, and outputs are all the rest. For
        /// example, 10 pins with 3 inputs gives 7 outputs. Pins must be assigned first.
        /// </summary>
        public void SetIOCount()
        {
            int count = 0;
            foreach (var pin in _pins)
            {
                if (pin.Direct.Current == IOPinUsedType.GpioInput)
                    count++;
            }

            InputCount = count;
            OutputCount = _pins.Count - InputCount;
        }
        private ObservableCollection<IoDirectViewModel> _pins;

        private int _inputCount;
        private int _outputCount;

        public ObservableCollection<IoDirectViewModel> Pins
        {
            get => _pins;
            set
            {
                if (value != _pins)
                {
                    _pins = value;
                    RaisePropertyChanged(nameof(Pins));
                }
            }
        }

        public int InputCount
        {
            get => _inputCount;
            private set
            {
                if(_inputCount != value)
                {
                    _inputCount = value;
                    RaisePropertyChanged(nameof(InputCount));
                }
            }
        }

        public int OutputCount
        {
            get => _outputCount;
            private set
            {
                if(_outputCount != value)
                {
                    _outputCount = value;
                    RaisePropertyChanged(nameof(OutputCount));
                }
            }
        }
    }
}
