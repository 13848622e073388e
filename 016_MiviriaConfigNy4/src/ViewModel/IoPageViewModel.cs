/*
 * Builds one editable row per ROM pin for the wizard's I/O page and writes the edited rows back to
 * the same pins. Load picks a row type from what each pin supports, sets its function, then copies
 * the pull-high settings into the row's option group. Save walks the ROM's pins and the rows in
 * step by index, so it relies on Load having built the rows from that same ROM in the same order.
 * The rows live in one static collection, so every instance shares them, and OptionPageViewModel
 * reads the pending functions through CurrentFunction before this page saves.
 */
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Reflection;
using System.Windows;
using Quaneno.Core;

namespace Miviria.Config.Ny4.ViewModel
{
    class IoPageViewModel : PageViewModelBase
    {
        /// <summary>
        /// Static, so a new page instance or a Load for another chip replaces the rows that every
        /// reader sees.
        /// </summary>
        private static readonly ObservableCollection<IoViewModel> _ios = new ObservableCollection<IoViewModel>();
        private IMicronMaskRom _rom;

        public IoPageViewModel(IMaskRom model)
        {
            Load(model);
        }

        public override void Load(IMaskRom model)
        {
            // The rows are cleared and rebuilt on each call, so edits not yet saved are dropped
            // when the wizard reloads after a chip selection.
            _rom = model as IMicronMaskRom;
            _ios.Clear();
            foreach (NY4MicronPin pin in _rom.Pins)
            {
                IoViewModel vm;
                // Pins that can carry IR transmit or reset get a SpecialIoViewModel. An IR-capable
                // pin shows the IR choice and hides reset; a pin that only supports reset
                // collapses the IR choice and shows reset.
                if (pin.Supports(MicronPinFunction.IR_Transmit) || pin.Supports(MicronPinFunction.Reset))
                {
                    vm = new SpecialIoViewModel();
                    if (pin.Supports(MicronPinFunction.IR_Transmit))
                    {
                        ((SpecialIoViewModel)vm).IrVisibility = Visibility.Visible;
                        ((SpecialIoViewModel)vm).ResetVisibility = Visibility.Hidden;
                    }
                    else
                    {
                        ((SpecialIoViewModel)vm).IrVisibility = Visibility.Collapsed;
                        ((SpecialIoViewModel)vm).ResetVisibility = Visibility.Visible;
                    }
                }
                else
                {
                    vm = new NormalIoViewModel();
                }
                // The row name is pin.Port and pin.Feet joined by a space.
                vm.Name = string.Format("{0} {1}", pin.Port, pin.Feet);
                vm.Function = GetFunction(pin.Type);
                // This is read after Function is set, because the Function setter swaps in a new
                // option group. An IrTx row gets an EmptyOptionGroup and so skips this block.
                var group = vm.Options as PullHighOptionGroup;
                if (group != null)
                {
                    group.IsPullHighEnable = pin.InputType == MicronPinInputType.PullHighOption;
                    // PullHighR.Normal shows as With1KHzClock and every other value shows as
                    // With30KHzClock. Save maps them back to Normal and Weak.
                    group.Option = pin.PullHighR == PullHighR.Normal ? PullHighResistor.With1KHzClock : PullHighResistor.With30KHzClock;
                }
                _ios.Add(vm);
            }
        }

        /// <summary>
        /// Maps the ROM pin type to the page's function; any type other than IR_Transmit or Reset
        /// shows as InputOutput.
        /// </summary>
        private Function GetFunction(MicronPinType type)
        {
            switch (type)
            {
                case MicronPinType.IR_Transmit:
                    return Function.IrTx;
                case MicronPinType.Reset:
                    return Function.Reset;
                default:
                    return Function.InputOutput;
            }
        }

        public override void Save()
        {
            // Row i is written to pin i, so the rows must come from a Load of this same ROM.
            for (int i = 0; i < _rom.Pins.Count; i++)
            {
                var pin = _rom.Pins[i] as NY4MicronPin;
                var vm = _ios[i];
                // A pin that is not an NY4MicronPin ends the whole save here, leaving it and every
                // later pin unchanged.
                if (pin == null) return;

                switch (vm.Function)
                {
                    case Function.InputOutput:
                        pin.Type = MicronPinType.InputOutput;
                        break;
                    case Function.IrTx:
                        pin.Type = MicronPinType.IR_Transmit;
                        break;
                    case Function.Reset:
                        pin.Type = MicronPinType.Reset;
                        break;
                    default:
                        pin.Type = MicronPinType.Undefined;
                        break;
                }
                var group = vm.Options as PullHighOptionGroup;
                // IrTx rows carry an EmptyOptionGroup, so their pins keep the InputType and
                // PullHighR they already had.
                if (group != null)
                {
                    // binary option
                    pin.InputType = group.IsPullHighEnable ? MicronPinInputType.PullHighOption : MicronPinInputType.Undefined;

                    // pull high resistor level
                    if (group.IsPullHighEnable)
                    {
                        // With30KHzClock becomes Weak and With1KHzClock becomes Normal, which
                        // reverses Load's mapping.
                        pin.PullHighR = (group.Option == PullHighResistor.With30KHzClock) ? PullHighR.Weak : PullHighR.Normal;
                    }
                    else
                    {
                        // if normal pin, set weak resistor
                        pin.PullHighR = PullHighR.Weak;
                    }
                }
            }
        }

        public override void Close()
        {
        }

        /// <summary>
        /// Exposes the shared static rows, so a binding to any instance shows the same list.
        /// </summary>
        public IEnumerable Ios
        {
            get { return _ios; }
        }

        /// <summary>
        /// The function the page shows for the pin at index in the ROM's pin list, which Save has
        /// not yet written to the ROM.
        /// </summary>
        internal static Function CurrentFunction(int index)
        {
            return _ios[index].Function;
        }

        public override string DisplayName
        {
            get { return "3. I/O"; }
        }

        /// <summary>
        /// The page makes no check and always reports itself valid.
        /// </summary>
        internal override bool IsValid()
        {
            return true;
        }

        /// <summary>
        /// Sets value on every row, into the IoViewModel property whose type name matches
        /// targetType. This happens only when targetType is named Function and value is
        /// Function.InputOutput; any other call changes nothing. Properties are matched by type
        /// name rather than type identity, and the loop stops after the first match.
        /// </summary>
        public static void ClickAll(Type targetType, object value)
        {
            PropertyInfo[] propertyInfos = typeof(IoViewModel).GetProperties();
            foreach (var property in propertyInfos)
            {
                var curInput = targetType.Name == "Function" && value.Equals(Function.InputOutput);
                if (targetType.Name == property.PropertyType.Name)
                {
                    if (curInput)
                    {
                        foreach (var ioViewModel in _ios)
                        {
                            property.SetValue(ioViewModel, value, null);
                        }
                        break;
                    }
                }
            }
        }
    }
}
