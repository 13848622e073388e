using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;

namespace Quaneno.QCode.Core
{
    /// <summary>
    /// The pins of the current chip: what each one is used for and the settings the script gives
    /// it. A pin is known when the chip has it; its used type starts as None and its settings
    /// empty.
    /// </summary>
    public class IoPinManager
    {
        private class PinState
        {
            public IOPinUsedType Used;
            public bool Locked;
            public Dictionary<string, object> Arguments = new Dictionary<string, object>();
        }

        private readonly Dictionary<IoPin, PinState> pins = new Dictionary<IoPin, PinState>();
        private readonly Dictionary<IoPin, MicronPin> chipPins = new Dictionary<IoPin, MicronPin>();

        public IoPinManager(ChipBody chip)
        {
            CurrentChip = chip;
            var micronPins = chip?.MicronMaskRom?.Pins;
            if (micronPins != null)
            {
                foreach (var micronPin in micronPins)
                {
                    var pin = new IoPin(micronPin.Port, micronPin.Feet);
                    if (!pins.ContainsKey(pin))
                    {
                        pins[pin] = new PinState();
                        chipPins[pin] = micronPin;
                        IoPins.Add(pin);
                    }
                }
            }
        }

        public ChipBody CurrentChip { get; }

        /// <summary>
        /// Every pin of the chip, in the chip's order.
        /// </summary>
        public IList<IoPin> IoPins { get; } = new List<IoPin>();

        public int PinCount => IoPins.Count;

        /// <summary>
        /// The pins that have a special function beside general purpose IO (reset, oscillator,
        /// IR, touch or comparator).
        /// </summary>
        public IList<IoPin> SpecialIoPins
        {
            get
            {
                return IoPins.Where(p => RequiredFunctions.Values.Any(functions => functions.Any(chipPins[p].Supports))).ToList();
            }
        }

        public IList<IoPin> MatrixInputs { get; } = new List<IoPin>();

        public IList<IoPin> MatrixOutputs { get; } = new List<IoPin>();

        public IOArgumentType InputResistor { get; set; }

        public VoltageType InputVoltage { get; set; }

        public bool EnablePC0 { get; set; }

        public bool EnablePC1 { get; set; }

        public bool EnablePC2 { get; set; }

        public bool EnablePC3 { get; set; }

        public bool EnablePD0PD1 { get; set; }

        public bool EnablePB4PB5 { get; set; }

        public bool ContainsPin(IoPin pin)
        {
            return pin != null && pins.ContainsKey(pin);
        }

        /// <summary>
        /// Gives what the pin is used for and its settings; settings is null when the chip has no
        /// such pin.
        /// </summary>
        public IOPinUsedType GetPin(IoPin pin, out Dictionary<string, object> arguments)
        {
            PinState state;
            if (pin == null || !pins.TryGetValue(pin, out state))
            {
                arguments = null;
                return IOPinUsedType.None;
            }
            arguments = state.Arguments;
            return state.Used;
        }

        /// <summary>
        /// Marks the pin as used for type, added to what it is used for already when append is
        /// set. False when the chip has no such pin, the pin is locked, or it cannot do that.
        /// </summary>
        public bool SetPin(IoPin pin, IOPinUsedType type, bool append = false)
        {
            PinState state;
            if (pin == null || !pins.TryGetValue(pin, out state) || state.Locked || !PinHasCapability(pin, type))
            {
                return false;
            }
            state.Used = append ? state.Used | type : type;
            return true;
        }

        /// <summary>
        /// Makes the pin free again and drops its settings.
        /// </summary>
        public void ReleasePin(IoPin pin)
        {
            PinState state;
            if (pin != null && pins.TryGetValue(pin, out state))
            {
                state.Used = IOPinUsedType.None;
                state.Locked = false;
                state.Arguments.Clear();
            }
        }

        /// <summary>
        /// Keeps the pin as it is: later SetPin calls on it fail.
        /// </summary>
        public void LockPin(IoPin pin)
        {
            PinState state;
            if (pin != null && pins.TryGetValue(pin, out state))
            {
                state.Locked = true;
            }
        }

        /// <summary>
        /// Gives the pins used as one of the types; None gives the free pins.
        /// </summary>
        public List<IoPin> GetPins(params IOPinUsedType[] types)
        {
            return IoPins.Where(p => types.Any(t => IsUsedAs(pins[p].Used, t))).ToList();
        }

        /// <summary>
        /// Gives the pins that can be used as type.
        /// </summary>
        public List<IoPin> GetPinsByCapability(IOPinUsedType type)
        {
            return IoPins.Where(p => PinHasCapability(p, type)).ToList();
        }

        /// <summary>
        /// Gives the first pin that can be used as type, or null.
        /// </summary>
        public IoPin GetPinByCapability(IOPinUsedType type)
        {
            return IoPins.FirstOrDefault(p => PinHasCapability(p, type));
        }

        /// <summary>
        /// Whether the pin can be used as type. The special functions a pin of the chip lists
        /// (oscillator, reset, IR, touch, UART, I2C, comparator) are checked against it; general
        /// purpose uses fit every pin.
        /// </summary>
        public bool PinHasCapability(IoPin pin, IOPinUsedType type)
        {
            MicronPin micronPin;
            if (pin == null || !chipPins.TryGetValue(pin, out micronPin))
            {
                return false;
            }
            foreach (var need in RequiredFunctions)
            {
                if ((type & need.Key) != 0 && !need.Value.Any(micronPin.Supports))
                {
                    return false;
                }
            }
            return true;
        }

        private static bool IsUsedAs(IOPinUsedType used, IOPinUsedType type)
        {
            if (type == IOPinUsedType.None)
            {
                return used == IOPinUsedType.None;
            }
            if (type == IOPinUsedType.AllMask)
            {
                return true;
            }
            return used == type || (used & type) == type;
        }

        /// <summary>
        /// Special uses and the chip pin functions of which one must be there for them.
        /// </summary>
        private static readonly Dictionary<IOPinUsedType, MicronPinFunction[]> RequiredFunctions = new Dictionary<IOPinUsedType, MicronPinFunction[]>
        {
            { IOPinUsedType.Reset, new[] { MicronPinFunction.RESET } },
            { IOPinUsedType.OscillatorIN, new[] { MicronPinFunction.OSC, MicronPinFunction.XIN } },
            { IOPinUsedType.OscillatorOUT, new[] { MicronPinFunction.OSC, MicronPinFunction.XOUT } },
            { IOPinUsedType.IR_TX, new[] { MicronPinFunction.IR_TX, MicronPinFunction.LARGE_IR_TX } },
            { IOPinUsedType.Touch, new[] { MicronPinFunction.TOUCH_INPUT } },
            { IOPinUsedType.ComparatorMINUS, new[] { MicronPinFunction.COMPARATOR_INPUT } },
            { IOPinUsedType.ComparatorPLUS, new[] { MicronPinFunction.COMPARATOR_INPUT } },
        };
    }
}
