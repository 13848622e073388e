/*
 * Builds the pin list from a project and keeps the input and output totals.
 * CreateViewModelCollection wraps each pin the IoPinManager lists as GPIO input, GPIO output or
 * ignored in a numbered NX1PinViewModel and copies its stored settings in through InitArgs. The
 * builder never calls SetIOCount, and nothing here listens to pin changes, so the totals stay zero
 * until a caller runs SetIOCount, and they must be recounted after each edit.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using GalaSoft.MvvmLight;
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Project;
using Quaneno.QCode.Wpf.ViewModel.DirectKey.NX1;

namespace Quaneno.QCode.Wpf.ViewModel.DirectKey
{
    /// <summary>
    /// Pin list of the NX1 direct key dialog with the running input and output counts; only
    /// enabled pins are counted.
    /// </summary>
    class NX1DirectWindowViewModel : ViewModelBase, iDirectViewModel
    {
        /// <summary>
        /// Null until Pins is set; SetIOCount enumerates it, so it must not run before then.
        /// </summary>
        private ObservableCollection<IoDirectViewModel> _pins;
        private int _inputCount;
        private int _outputCount;

        /// <summary>
        /// One view model per NX1 input, output or ignored pin, numbered from 1 in the manager's
        /// order, with its saved settings.
        /// </summary>
        public static NX1DirectWindowViewModel CreateViewModelCollection(IProject project)
        {
            var manager = project.IoPinManager;
            var no = 1;
            var pins = new ObservableCollection<IoDirectViewModel>();
            // The order the manager yields fixes the numbers shown in No.
            foreach (var pin in manager.GetPins(IOPinUsedType.GpioInput, IOPinUsedType.GpioOutput, IOPinUsedType.IGNORE))
            {
                // GetPin gives back the used type stored for the pin and, through args, its saved
                // argument map; InitArgs accepts a null map.
                var direct = manager.GetPin(pin, out Dictionary<string, object> args);
                // No is read and then incremented, so the first pin gets 1 and the third gets 3.
                var vm = new NX1PinViewModel(project, pin) { No = no++ };
                InitArgs(vm, direct, args);
                pins.Add(vm);
            }
            return new NX1DirectWindowViewModel { Pins = pins };
        }

        /// <summary>
        /// Anything not stored as an input starts as an output; the input type goes first because
        /// it rebuilds the trigger list, the current type before the current.
        /// </summary>
        public static void InitArgs(IoDirectViewModel vm, IOPinUsedType used, Dictionary<string, object> args)
        {
            // This runs even when args is null, so a pin with no saved settings still gets a
            // direction.
            vm.Direct.Current = used == IOPinUsedType.GpioInput ? IOPinUsedType.GpioInput : IOPinUsedType.GpioOutput;
            if (args != null)
            {
                SetArgument(args, IoDirectTokens.INPUT, vm.InputType);
                SetArgument(args, IoDirectTokens.TRIGGER, vm.Trigger);
                SetArgument(args, IoDirectTokens.CONNECT, vm.ConnectType);
                SetArgument(args, IoDirectTokens.CURRENT_TYPE, vm.CurrentType);
                SetArgument(args, IoDirectTokens.CURRENT, vm.Current);
                SetArgument(args, IoDirectTokens.INITIAL, vm.Initial);
                SetArgument(args, IoDirectTokens.BUSY, vm.Busy);
            }
        }

        /// <summary>
        /// A key missing from args, or holding anything other than an IOArgumentType (null
        /// included), leaves that cell's current value untouched.
        /// </summary>
        private static void SetArgument(Dictionary<string, object> args, string key, CellViewModel<IOArgumentType> vm)
        {
            if (args.TryGetValue(key, out var value) && value is IOArgumentType argument)
            {
                vm.Current = argument;
            }
        }

        public void SetIOCount()
        {
            int inputs = 0;
            int outputs = 0;
            foreach (var pin in _pins)
            {
                // Disabled pins count toward neither total, whatever their direction.
                if (!pin.Enable)
                    continue;
                // Example: three enabled pins (one GpioInput, two others) plus one disabled input
                // give InputCount 1 and OutputCount 2.
                if (pin.Direct.Current == IOPinUsedType.GpioInput)
                    inputs++;
                else
                    outputs++;
            }
            // Both totals are assigned once, after the loop, so a bound view sees at most one
            // change per total.
            InputCount = inputs;
            OutputCount = outputs;
        }

        public ObservableCollection<IoDirectViewModel> Pins
        {
            get => _pins;
            set
            {
                // This is a reference comparison: assigning the same collection raises nothing,
                // and the counts are not recomputed here.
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
                if (_inputCount != value)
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
                if (_outputCount != value)
                {
                    _outputCount = value;
                    RaisePropertyChanged(nameof(OutputCount));
                }
            }
        }
    }
}
