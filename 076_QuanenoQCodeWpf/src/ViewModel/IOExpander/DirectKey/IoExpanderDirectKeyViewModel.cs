using System.Collections.Generic;
using System.Collections.ObjectModel;
using GalaSoft.MvvmLight;
using Quaneno.QCode.Core;
using Quaneno.QCode.Wpf.ViewModel.DirectKey;

namespace Quaneno.QCode.Wpf.ViewModel.IOExpander.DirectKey
{
    /// <summary>
    /// The direct key pages of the four expander chips; a disabled chip has no page (null).
    /// </summary>
    class IoExpanderDirectKeyViewModel : ViewModelBase
    {
        private int _tabIndex;

        public DirectKeyModel EXP0 { get; set; }

        public DirectKeyModel EXP1 { get; set; }

        public DirectKeyModel EXP2 { get; set; }

        public DirectKeyModel EXP3 { get; set; }

        public int TabIndex
        {
            get => _tabIndex;
            set
            {
                if (_tabIndex != value)
                {
                    _tabIndex = value;
                    RaisePropertyChanged(nameof(TabIndex));
                }
            }
        }
    }

    /// <summary>
    /// The pins of one expander chip that are not in its key matrix, each as input or output with
    /// its input type, trigger, initial level and busy level.
    /// </summary>
    class DirectKeyModel : ViewModelBase
    {
        public ObservableCollection<IoDirectViewModel> Pins { get; } = new ObservableCollection<IoDirectViewModel>();

        public static DirectKeyModel Create(IOExpanderChip chip)
        {
            var model = new DirectKeyModel();
            var no = 1;
            foreach (var pin in chip.IoPins)
            {
                if (chip.MatirxInputs.Contains(pin) || chip.MatirxOutputs.Contains(pin))
                    continue;
                var used = chip.GetPin(pin, out Dictionary<string, object> args);
                var vm = new ExpanderPinViewModel(pin) { No = no++ };
                vm.Direct.Current = used == IOPinUsedType.Input_58BIT ? IOPinUsedType.Input_58BIT : IOPinUsedType.Output_58BIT;
                if (args != null)
                {
                    SetArgument(args, IoDirectTokens.INPUT, vm.InputType);
                    SetArgument(args, IoDirectTokens.TRIGGER, vm.Trigger);
                    SetArgument(args, IoDirectTokens.INITIAL, vm.Initial);
                    SetArgument(args, IoDirectTokens.BUSY, vm.Busy);
                }
                model.Pins.Add(vm);
            }
            return model;
        }

        static void SetArgument(Dictionary<string, object> args, string key, CellViewModel<IOArgumentType> cell)
        {
            if (args.TryGetValue(key, out var value) && value is IOArgumentType argument)
            {
                cell.Current = argument;
            }
        }

        /// <summary>
        /// An expander pin: inputs take a pull-high or floating input and a trigger edge, outputs
        /// an initial and busy level.
        /// </summary>
        class ExpanderPinViewModel : IoDirectViewModel
        {
            public ExpanderPinViewModel(IoPin pin) : base(pin)
            {
                _direct.PropertyChanged += (sender, args) =>
                {
                    if (args.PropertyName == nameof(_direct.Current))
                    {
                        var input = _direct.Current == IOPinUsedType.Input_58BIT;
                        _inputType.Options = input ? new[] { IOArgumentType.PULL_HIGH, IOArgumentType.FLOAT } : null;
                        _trigger.Options = input ? new[] { IOArgumentType.NEGATIVE, IOArgumentType.POSITIVE } : null;
                        _initial.Options = input ? null : new[] { IOArgumentType.HIGH, IOArgumentType.LOW };
                        _busy.Options = input ? null : new[] { IOArgumentType.HIGH, IOArgumentType.LOW };
                    }
                };
                _direct.Options = new[] { IOPinUsedType.Input_58BIT, IOPinUsedType.Output_58BIT };
            }
        }
    }
}
