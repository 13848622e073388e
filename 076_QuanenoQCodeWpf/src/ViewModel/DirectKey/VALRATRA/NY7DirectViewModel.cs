/*
 * Builds the data for the NY7 (VALRATRA) direct-key screen. It creates one NY7IOViewModel per pin
 * the manager lists as GPIO input, GPIO output or the enum's default use, numbers the pins from 1,
 * and seeds each with its stored direction and arguments. SetIOCount reads the resulting Pins to
 * publish the input and output totals and needs Pins to be set first; creation does not call it,
 * so the counts stay at zero until a caller does.
 */
using Quaneno.QCode.Core;
using GalaSoft.MvvmLight;
using System.Collections.ObjectModel;
using Quaneno.QCode.Core.Project;
using System.Collections.Generic;

namespace Quaneno.QCode.Wpf.ViewModel.DirectKey.VALRATRA
{
    /// <summary>
	/// ダイレクトキー設定
	/// </summary>
    /// <remarks>variableinitとの違いは、名称の間違えがなくなったくらい</remarks>
	internal class NY7DirectViewModel : ViewModelBase, iDirectViewModel
    {
        private ObservableCollection<IoDirectViewModel> _pins;
        private int _inputCount;
        private int _outputCount;

        public static NY7DirectViewModel CreateViewModelCollection(IProject project)
        {
            // NY7の初期設定画面
            var coll = new ObservableCollection<IoDirectViewModel>();

            var manager = project.IoPinManager;

            var no = 1;
            // default(IOPinUsedType) is the enum's zero value, so pins with that use are listed as
            // well.
            foreach (var p in manager.GetPins(IOPinUsedType.GpioInput, IOPinUsedType.GpioOutput, default(IOPinUsedType)))
            {
                // NY7の設定
                var vm = new NY7IOViewModel(p) { No = no };
                no++;
                Dictionary<string, object> args;
                var u = manager.GetPin(p, out args);
                InitArgs(vm, u, args);
                coll.Add(vm);
            }

            return new NY7DirectViewModel() { Pins = coll };
        }

        private static void InitArgs(IoDirectViewModel vm, IOPinUsedType used, Dictionary<string, object> args)
        {
            // Direction is set first because NY7IOViewModel resets the input type on every
            // direction change; the stored INPUT argument is applied afterwards so that it
            // survives.
            vm.Direct.Current = used == IOPinUsedType.GpioInput ? IOPinUsedType.GpioInput : IOPinUsedType.GpioOutput;
            // With a null dictionary the pin keeps the argument values set by its constructor and
            // the direction change.
            if (args != null)
            {
                SetArgument(args, IoDirectTokens.INPUT, vm.InputType);
                SetArgument(args, IoDirectTokens.TRIGGER, vm.Trigger);
                SetArgument(args, IoDirectTokens.CONNECT, vm.ConnectType);
                SetArgument(args, IoDirectTokens.CURRENT_TYPE, vm.CurrentType);
                SetArgument(args, IoDirectTokens.BUSY, vm.Busy);
                SetArgument(args, IoDirectTokens.INITIAL, vm.Initial);


            }
        }

        /// <summary>
        /// A missing key, or a value that is not an IOArgumentType, leaves the cell unchanged.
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
            // output; 4 pins with 1 input give InputCount 1 and OutputCount 3.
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
                // Assigning the same collection again raises no change notification.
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
