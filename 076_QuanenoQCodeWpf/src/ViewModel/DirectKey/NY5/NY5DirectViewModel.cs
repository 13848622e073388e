/*
 * Builds the data for the NY5 direct-key screen. CreateViewModelCollection asks the project's pin
 * manager for pins used as GPIO input, GPIO output or the enum's default value, wraps each pin in
 * a per-pin view model, and seeds it from the pin's stored use and argument dictionary. The
 * resulting Pins collection is what SetIOCount reads to publish the input and output totals, so
 * Pins must be set before SetIOCount is called. Creation itself never calls SetIOCount, so both
 * counts stay at zero until a caller does.
 */
using Quaneno.Core;
using Quaneno.QCode.Core;
using GalaSoft.MvvmLight;
using System.Collections.ObjectModel;
using Quaneno.QCode.Core.Project;
using System.Collections.Generic;

namespace Quaneno.QCode.Wpf.ViewModel.DirectKey.NY5
{
    /// <summary>
	/// ダイレクトキー設定
	/// </summary>
    /// <remarks>variableinitとの違いは、名称の間違えがなくなったくらい</remarks>
	internal class NY5DirectViewModel : ViewModelBase, iDirectViewModel
    {
        private ObservableCollection<IoDirectViewModel> _pins;
        private int _inputCount;
        private int _outputCount;

        public static NY5DirectViewModel CreateViewModelCollection(IProject project)
        {
            // NY5の初期設定画面
            var manager = project.IoPinManager;
            // Pins are numbered from 1 in the order GetPins returns them, so a manager returning
            // three pins gives No values 1, 2 and 3.
            var no = 1;
            var coll = new ObservableCollection<IoDirectViewModel>();
            foreach (var p in manager.GetPins(IOPinUsedType.GpioInput, IOPinUsedType.GpioOutput, default(IOPinUsedType)))
            {
                // NY5の設定
                Dictionary<string, object> args;
                // u is the pin's stored use and args its stored argument dictionary, which can be
                // null.
                var u =manager.GetPin(p, out args);
                IoDirectViewModel vm;
                // The chip's open-drain support decides which per-pin view model is used, and both
                // kinds are then numbered and seeded the same way.
                if (!project.CurrentChip.Supports(HardwareFunction.OpenDrain))
                {
                    vm = new NY5IOViewModel_NoOpenDrain(p);
                }
                else
                {
                    vm = new NY5IOViewModel(p);
                }
                vm.No = no;
                no++;
                InitArgs(vm, u, args);
                coll.Add(vm);
            }

            return new NY5DirectViewModel() { Pins = coll };
        }

        private static void InitArgs(IoDirectViewModel vm, IOPinUsedType used, Dictionary<string, object> args)
        {
            // Any use other than GpioInput, including the default value, maps to GpioOutput, so a
            // pin with no recorded use starts as an output.
            vm.Direct.Current = used == IOPinUsedType.GpioInput ? IOPinUsedType.GpioInput : IOPinUsedType.GpioOutput;
            // Without an argument dictionary the pin keeps the argument values its view model was
            // constructed with.
            if (args != null)
            {
                SetArgument(args, IoDirectTokens.INPUT, vm.InputType);
                SetArgument(args, IoDirectTokens.TRIGGER, vm.Trigger);
                SetArgument(args, IoDirectTokens.CONNECT, vm.CurrentType);
                SetArgument(args, IoDirectTokens.CURRENT_TYPE, vm.CurrentType);
                SetArgument(args, IoDirectTokens.BUSY, vm.Busy);
                SetArgument(args, IoDirectTokens.INITIAL, vm.Initial);


            }
        }

        /// <summary>
        /// Copies args[key] into the cell only when the key exists and its value is boxed as
        /// IOArgumentType; a missing key or a value of another type leaves the cell's current value
        /// as it was.
        /// </summary>
        private static void SetArgument(Dictionary<string, object> args, string key, CellViewModel<IOArgumentType> vm)
        {
            if (args.ContainsKey(key))
            {
                IOArgumentType argument;
                var value = args[key];
                if (value is IOArgumentType)
                {
                    argument = (IOArgumentType)value;
                    vm.Current = argument;
                }
            }
        }

        /// <summary>
		/// I/Oピンの数をプロパティにセットする
		/// </summary>
		public void SetIOCount()
        {
            // Counts the pins whose direction is GpioInput and treats every other pin as an
            // output; with 5 pins and 2 inputs, InputCount becomes 2 and OutputCount 3.
            var ic = 0;
            foreach (var vm in _pins)
            {
                if (vm.Direct.Current == IOPinUsedType.GpioInput)
                {
                    ic++;
                }
            }

            this.InputCount = ic;
            this.OutputCount = _pins.Count - ic;
        }

        public ObservableCollection<IoDirectViewModel> Pins
        {
            get
            {
                return _pins;
            }
            set
            {
                // Comparing references means that assigning the same collection again raises no
                // change notification.
                if (value != _pins)
                {
                    _pins = value;
                    RaisePropertyChanged("Pins");
                }
            }
        }

        public int InputCount
        {
            get
            {
                return _inputCount;
            }
            // The counts can only be changed from inside the class, and SetIOCount is where they
            // are set.
            private set
            {
                if (_inputCount != value)
                {
                    _inputCount = value;
                    RaisePropertyChanged("InputCount");
                }
            }
        }

        public int OutputCount
        {
            get
            {
                return _outputCount;
            }
            private set
            {
                if (_outputCount != value)
                {
                    _outputCount = value;
                    RaisePropertyChanged("OutputCount");
                }
            }
        }

    }
}
