/*
 * Builds the data for the NY9T direct-key screen. Create splits the listed pins into touch-capable
 * and other pins, wraps each one in one of three per-pin view models, seeds its mode, direction
 * and arguments from the stored pin data, and then wires its Mode changes to SetMode and
 * SetIOCount. SetMode keeps touch assignments contiguous at the front of Pins, using ADCount, the
 * number of touch-capable pins, as the end of that block. SetIOCount then recounts the touch,
 * direct and PWM pins for the bound counters.
 */
using GalaSoft.MvvmLight;
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Project;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Quaneno.QCode.Wpf.ViewModel.DirectKey.NY9T
{
    internal class NY9TDirectViewModel : ViewModelBase, iDirectViewModel
    {
        private ObservableCollection<IoDirectViewModel> _pins;
        private int _inputCount;
        private int _touchCount;
        private int _directCount;
        private int _pwmCount;

        /// <summary>
        /// One view model per pin used as direct, touch or PWM pin (or free), numbered from 1: a
        /// touch pin that can also be a direct pin can switch between the two, a touch-only pin
        /// stays touch, any other pin switches between direct and PWM. The touch-capable pins
        /// come first, so a mode change can keep the touch pins in one block (SetMode).
        /// </summary>
        public static NY9TDirectViewModel CreateViewModelCollection(IProject project)
        {
            // The uses passed here decide which pins get a row; listing None as well brings in
            // pins that have no use yet.
            return Create<NY9TDirectViewModel>(project, IOPinUsedType.GpioInput, IOPinUsedType.GpioOutput, IOPinUsedType.Touch, IOPinUsedType.PWM, IOPinUsedType.None);
        }

        /// <summary>
        /// Generic over T, so any subclass with a parameterless constructor can reuse these build
        /// steps; ADCount is protected and is set here through the object initializer.
        /// </summary>
        protected static T Create<T>(IProject project, params IOPinUsedType[] uses) where T : NY9TDirectViewModel, new()
        {
            var manager = project.IoPinManager;
            var listed = manager.GetPins(uses);
            // A pin is sorted by its touch capability, not by its stored use, so a touch-capable
            // pin currently used as GPIO still lands in the first block.
            var touchPins = listed.FindAll(p => manager.PinHasCapability(p, IOPinUsedType.Touch));
            // otherPins keeps the listed order minus the touch pins; listed pins A (touch), B and
            // C (touch) become rows A, C, B.
            var otherPins = listed.FindAll(p => !touchPins.Contains(p));
            var vm = new T { ADCount = touchPins.Count };
            var pins = new ObservableCollection<IoDirectViewModel>();
            var no = 1;
            foreach (var pin in touchPins)
            {
                // Touch-capable pins that also have GPIO capability get the switchable view model;
                // the others get the touch-only one.
                IoDirectViewModel pinVm = manager.PinHasCapability(pin, IOPinUsedType.Gpio)
                    ? new NY9TIOViewModel_AD(pin)
                    : (IoDirectViewModel)new NY9TIOViewModel_TouchOnly(pin);
                pins.Add(pinVm);
            }
            foreach (var pin in otherPins)
            {
                pins.Add(new NY9TIOViewModel_EF(project, pin));
            }
            foreach (var pinVm in pins)
            {
                // Numbering runs over the final order, so the touch-capable pins take the lowest
                // numbers.
                pinVm.No = no++;
                var used = manager.GetPin(pinVm.Pin, out Dictionary<string, object> args);
                InitArgs(pinVm, used, args);
                var item = pinVm;
                // The handler is attached only after InitArgs has seeded this pin's mode, so
                // seeding does not trigger SetMode or SetIOCount.
                item.Mode.PropertyChanged += (sender, e) =>
                {
                    if (e.PropertyName == nameof(item.Mode.Current))
                    {
                        // vm.Pins and vm.ADCount are read when the event fires, by which time Pins
                        // has been assigned below; before that point SetMode would see a null list
                        // and do nothing.
                        SetMode(item, vm.Pins, vm.ADCount);
                        vm.SetIOCount();
                    }
                };
            }
            vm.Pins = pins;
            return vm;
        }

        private static void InitArgs(IoDirectViewModel vm, IOPinUsedType used, Dictionary<string, object> args)
        {
            // The stored use maps to Mode. Detect, Touch and PWM carry over unchanged, and any
            // other use, None included, becomes Gpio, with input direction only for GpioInput and
            // output direction otherwise.
            if (used == IOPinUsedType.Detect)
            {
                vm.Mode.Current = IOPinUsedType.Detect;
            }
            else if (used == IOPinUsedType.Touch)
            {
                vm.Mode.Current = IOPinUsedType.Touch;
            }
            else if (used == IOPinUsedType.PWM)
            {
                vm.Mode.Current = IOPinUsedType.PWM;
            }
            else
            {
                vm.Mode.Current = IOPinUsedType.Gpio;
                if (used == IOPinUsedType.GpioInput)
                {
                    vm.Direct.Current = IOPinUsedType.GpioInput;
                }
                else
                {
                    vm.Direct.Current = IOPinUsedType.GpioOutput;
                }
            }
            // NY9Tの場合は、wiringInitから、Directとmodeが確定する
            if (args != null)
            {
                SetArgument(args, IoDirectTokens.INPUT, vm.InputType);
                SetArgument(args, IoDirectTokens.OUTPUT, vm.OutputType);
                SetArgument(args, IoDirectTokens.CONNECT, vm.ConnectType);
                SetArgument(args, IoDirectTokens.CURRENT_TYPE, vm.CurrentType);
                SetArgument(args, IoDirectTokens.CURRENT, vm.Current);
                SetArgument(args, IoDirectTokens.BUSY, vm.Busy);
                SetArgument(args, IoDirectTokens.INITIAL, vm.Initial);
            }
        }

        /// <summary>
        /// Copies a stored argument only when the key is present and its value is an
        /// IOArgumentType; otherwise the cell keeps its value.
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

        public ObservableCollection<IoDirectViewModel> Pins
        {
            get
            {
                return _pins;
            }
            set
            {
                if (_pins != value)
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

        public int TouchCount 
        {
            get
            {
                return _touchCount;
            }
            set
            {
                if (_touchCount != value)
                {
                    _touchCount = value;
                    RaisePropertyChanged("TouchCount");
                }
            }

        }

        public int DirectCount 
        {
            get
            {
                return _directCount;
            }
            set
            {
                if (_directCount != value)
                {
                    _directCount = value;
                    RaisePropertyChanged("DirectCount");
                }
            }

        }

        public int PWMCount 
        {
            get
            {
                return _pwmCount;
            }
            set
            {
                if (_pwmCount != value)
                {
                    _pwmCount = value;
                    RaisePropertyChanged("PWMCount");
                }
            }

        }


        /// <summary>
        /// Number of touch-capable pins, which are the first ADCount entries of Pins; SetMode uses
        /// it as the upper bound of the touch block.
        /// </summary>
        protected int ADCount { get; set; }

        public void SetIOCount()
        {
            int touch, direct, pwm;
            touch = 0;
            direct = 0;
            pwm = 0;
            // Only the Touch, Gpio and PWM modes are counted, so a Detect pin adds to none of
            // them; modes Touch, Touch, Gpio, PWM, Detect give touch 2, direct 1 and pwm 1.
            foreach(var vm in _pins)
            {
                switch (vm.Mode.Current)
                {
                    case IOPinUsedType.Touch:
                        touch++;
                        break;
                    case IOPinUsedType.Gpio:
                        direct++;
                        break;
                    case IOPinUsedType.PWM:
                        pwm++;
                        break;
                }
            }

            this.TouchCount = touch;
            this.DirectCount = direct;
            this.PWMCount = pwm;
        }

        /// <summary>
        /// Keeps the touch pins as one leading run. Choosing Touch for the pin at index 3 sets
        /// indices 0 to 2 to Touch as well. Choosing another mode for the pin at index 1 with
        /// ADCount 4 sets indices 2 and 3 to Gpio, so no touch pin follows a non-touch one.
        /// </summary>
        private static void SetMode(IoDirectViewModel vm, IList<IoDirectViewModel> pins, int ADCount)
        {
            if (pins != null && pins.Count > 0)
            {
                var idx = pins.IndexOf(vm);

                if (vm.Mode.Current == IOPinUsedType.Touch)
                {
                    //左端から左に向かって、touchを設定していく
                    for (int i = 0; i < idx; i++)
                    {
                        // Setting another pin's mode can fire that pin's own Mode handler, which
                        // runs SetMode again from its position.
                        pins[i].Mode.Current = IOPinUsedType.Touch;
                    }
                }
                else
                {
                    for (int i = idx + 1; i < ADCount; i++)
                    {
                        pins[i].Mode.Current = IOPinUsedType.Gpio;
                    }
                }
            }
        }

    }
}
