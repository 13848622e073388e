/*
 * Shows each pin of the loaded micron mask ROM as an IoViewModel and writes the user's edits back
 * to the pins on Save. Load fills a static collection in pin order, and Save pairs pin i with
 * entry i. The collection must therefore stay aligned with the ROM's pin list between the two
 * calls. The option group held by each entry, chosen by its Function, decides which pin fields are
 * read and written. ClickAll uses reflection to apply one Function value to every entry at once.
 */
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Reflection;
using Quaneno.Core;

namespace Miviria.Config.Ny5.ViewModel
{
    internal class IoPageViewModel : PageViewModelBase
    {
        private IMicronMaskRom _rom;
        /// <summary>
        /// The collection is static, so all instances share it; loading one page replaces the rows
        /// any other instance shows.
        /// </summary>
        private static ObservableCollection<IoViewModel> _ios = new ObservableCollection<IoViewModel>();

        public IoPageViewModel(IMaskRom model)
        {
            Load(model);
        }

        public override void Load(IMaskRom model)
        {
            _rom = model as IMicronMaskRom;
            // Clearing first keeps the entries index-aligned with the pins for Save.
            _ios.Clear();

            IoViewModel io;
            LowHighOptionGroup lhOptions;
            OpenDrainOptionGroup odOptions;
            FloatingOptionGroup fOptions;
            LargeSinkOptionGroup lOptions;

            // The foreach cast means every element of Pins must be an NY5MicronPin, or an
            // InvalidCastException is thrown.
            foreach (NY5MicronPin pin in _rom.Pins)
            {
                // Special is tested first, so a pin supporting both Special and Oscillator becomes
                // a SpecialIoViewModel.
                if (pin.Supports(MicronPinFunction.Special))
                {
                    io = new SpecialIoViewModel();
                }
                else if (pin.Supports(MicronPinFunction.Oscillator))
                {
                    io = new OscillatorIoViewModel();
                }
                else
                {
                    io = new NormalIoViewModel();
                }
                io.Name = String.Format("{0} {1}", pin.Port, pin.Feet);
                // Setting Function runs the IoViewModel setter, which replaces Options with the
                // group for that function.
                io.Function = GetFunction(pin.Type);

                // This must come after Function. For InputOutput pins the setter rebuilds Options
                // as an OpenDrain or LargeSink group according to the chip.
                io.IsSupportOpenDrain = _rom.Supports(HardwareFunction.OpenDrain);

                // LowHighOptionGroup derives from OpenDrainOptionGroup, which derives from
                // FloatingOptionGroup, so a LowHigh group also matches the other two casts. The
                // if-chain therefore tests the most derived type first.
                lhOptions = io.Options as LowHighOptionGroup;
                odOptions = io.Options as OpenDrainOptionGroup;
                fOptions = io.Options as FloatingOptionGroup;
                lOptions = io.Options as LargeSinkOptionGroup;

                if (lhOptions != null)
                {
                    lhOptions.Option = GetLowHighOption(pin.OutputInitial);
                    lhOptions.LargeSink = pin.LargeSink == OptionSwitch.Enabled;
                }
                else if (odOptions != null)
                {
                    odOptions.Option = GetOpenDrainOption(pin.InputType);
                    odOptions.LargeSink = pin.LargeSink == OptionSwitch.Enabled;
                }
                else if (fOptions != null)
                {
                    fOptions.Option = GetFloatingOption(pin.InputType);
                }
                else if (lOptions != null)
                {
                    lOptions.LargeSink = pin.LargeSink == OptionSwitch.Enabled;
                }

                _ios.Add(io);
            }
        }

        /// <summary>
        /// The mapping is inverted: OutputInitial.Low is shown as High and High as Low.
        /// SetLowHighOption inverts back, so a round trip keeps the value. Any other value shows as
        /// Low and is saved back as OutputInitial.High.
        /// </summary>
        private OptionEnum GetLowHighOption(OutputInitial type)
        {
            switch (type)
            {
                case OutputInitial.Low:
                    return OptionEnum.High;
                case OutputInitial.High:
                    return OptionEnum.Low;
                default:
                    return OptionEnum.Low;
            }
        }

        /// <summary>
        /// A Floating input is shown as OpenDrain, and anything other than PullHigh also falls to
        /// OpenDrain. SetOpenDrainOption writes OpenDrain back as Floating.
        /// </summary>
        private OptionEnum GetOpenDrainOption(MicronPinInputType type)
        {
            switch (type)
            {
                case MicronPinInputType.PullHigh:
                    return OptionEnum.PullHigh;
                case MicronPinInputType.Floating:
                    return OptionEnum.OpenDrain;
                default:
                    return OptionEnum.OpenDrain;
            }
        }

        /// <summary>
        /// Any input type other than PullHigh is shown as Floating.
        /// </summary>
        private OptionEnum GetFloatingOption(MicronPinInputType type)
        {
            switch (type)
            {
                case MicronPinInputType.PullHigh:
                    return OptionEnum.PullHigh;
                case MicronPinInputType.Floating:
                    return OptionEnum.Floating;
                default:
                    return OptionEnum.Floating;
            }
        }

        /// <summary>
        /// PWM pins are shown as IrTx. Bidirectional and any unlisted pin type fall to InputOutput.
        /// </summary>
        private Function GetFunction(MicronPinType type)
        {
            switch (type)
            {
                case MicronPinType.Input:
                    return Function.Input;
                case MicronPinType.Output:
                    return Function.Output;
                case MicronPinType.PWM:
                    return Function.IrTx;
                case MicronPinType.Reset:
                    return Function.Reset;
                case MicronPinType.ExtOsc:
                    return Function.ExtOsc;
                default:
                    return Function.InputOutput;
            }
        }

        /// <summary>
        /// This needs a prior Load on the same ROM, because entry i is written to pin i. The
        /// options are written only after the pin type is set from Function.
        /// </summary>
        public override void Save()
        {
            for (int i = 0; i < _rom.Pins.Count; i++)
            {
                NY5MicronPin pin = _rom.Pins[i] as NY5MicronPin;
                IoViewModel io = _ios[i];
                switch (io.Function)
                {
                    case Function.InputOutput:
                        pin.Type = MicronPinType.Bidirectional;
                        break;
                    case Function.Input:
                        pin.Type = MicronPinType.Input;
                        break;
                    case Function.Output:
                        pin.Type = MicronPinType.Output;
                        break;
                    case Function.IrTx:
                        pin.Type = MicronPinType.PWM;
                        break;
                    case Function.Reset:
                        pin.Type = MicronPinType.Reset;
                        break;
                    case Function.ExtOsc:
                        pin.Type = MicronPinType.ExtOsc;
                        break;
                    default:
                        // Any Function value outside the six handled cases is written as -1 cast
                        // to MicronPinType.
                        pin.Type = (MicronPinType)(-1);
                        break;
                }

                var lhOptions = io.Options as LowHighOptionGroup;
                var odOptions = io.Options as OpenDrainOptionGroup;
                var fOptions = io.Options as FloatingOptionGroup;
                var lOptions = io.Options as LargeSinkOptionGroup;

                // The same most-derived-first order as in Load applies. A Floating group, or any
                // group not matched here such as the empty ExtOsc group, clears LargeSink.
                if (lhOptions != null)
                {
                    SetLowHighOption(lhOptions.Option, pin);
                    pin.LargeSink = lhOptions.LargeSink ? OptionSwitch.Enabled : OptionSwitch.Disabled;
                }
                else if (odOptions != null)
                {
                    SetOpenDrainOption(odOptions.Option, pin);
                    pin.LargeSink = odOptions.LargeSink ? OptionSwitch.Enabled : OptionSwitch.Disabled;
                }
                else if (fOptions != null)
                {
                    SetFloatingOption(fOptions.Option, pin);
                    pin.LargeSink = OptionSwitch.Disabled;
                }
                else if (lOptions != null)
                {
                    pin.LargeSink = lOptions.LargeSink ? OptionSwitch.Enabled : OptionSwitch.Disabled;
                }
                else
                {
                    pin.LargeSink = OptionSwitch.Disabled;
                }
            }

        }

        /// <summary>
        /// The page holds no subscriptions or resources to release.
        /// </summary>
        public override void Close()
        {
        }

        public IEnumerable Ios
        {
            get
            {
                return _ios;
            }
        }

        #region Implementation of IConfigurationView

        public override string DisplayName
        {
            get { return "3. I/O"; }
        }

        internal override bool IsValid()
        {
            return true;
        }

        #endregion

        /// <summary>
        /// This is the inverse of GetOpenDrainOption. An option other than OpenDrain or PullHigh is
        /// written as -1 cast to MicronPinInputType.
        /// </summary>
        private void SetOpenDrainOption(OptionEnum option, NY5MicronPin pin)
        {
            switch (option)
            {
                case OptionEnum.OpenDrain:
                    pin.InputType = MicronPinInputType.Floating;
                    break;
                case OptionEnum.PullHigh:
                    pin.InputType = MicronPinInputType.PullHigh;
                    break;
                default:
                    pin.InputType = (MicronPinInputType)(-1);
                    break;
            }
        }

        /// <summary>
        /// Low and High are swapped back to undo GetLowHighOption. Other options give
        /// OutputInitial.Unknown.
        /// </summary>
        private void SetLowHighOption(OptionEnum option, NY5MicronPin pin)
        {
            switch (option)
            {
                case OptionEnum.Low:
                    pin.OutputInitial = OutputInitial.High;
                    break;
                case OptionEnum.High:
                    pin.OutputInitial = OutputInitial.Low;
                    break;
                default:
                    pin.OutputInitial = OutputInitial.Unknown;
                    break;
            }
        }

        /// <summary>
        /// An option other than Floating or PullHigh is written as -1 cast to MicronPinInputType.
        /// </summary>
        private void SetFloatingOption(OptionEnum option, NY5MicronPin pin)
        {
            switch (option)
            {
                case OptionEnum.Floating:
                    pin.InputType = MicronPinInputType.Floating;
                    break;
                case OptionEnum.PullHigh:
                    pin.InputType = MicronPinInputType.PullHigh;
                    break;
                default:
                    pin.InputType = (MicronPinInputType)(-1);
                    break;
            }
        }

        /// <summary>
        /// Takes effect only when targetType is named "Function" and value is InputOutput, Input or
        /// Output; any other call changes nothing. Properties are matched by type name alone, and
        /// the loop stops after the first matching property of IoViewModel.
        /// </summary>
        public static void ClickAll(Type targetType, object value)
        {
            var properties = (typeof(IoViewModel)).GetProperties();
            foreach (PropertyInfo property in properties)
            {
                var flag = targetType.Name == "Function" &&
                    (value.Equals(Function.InputOutput) ||
                    value.Equals(Function.Input) ||
                    value.Equals(Function.Output));
                if (targetType.Name == property.PropertyType.Name)
                {
                    if (flag)
                    {
                        foreach (IoViewModel io in _ios)
                        {
                            // SetValue goes through the Function setter, so every entry that
                            // changes function gets a fresh option group.
                            property.SetValue(io, value, null);
                        }
                        break;
                    }
                }
            }
        }
    }
}
