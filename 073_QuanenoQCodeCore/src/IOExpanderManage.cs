/*
 * Describes four IO expander chips and the two pins of the shared bus, which counts as enabled
 * only when both SDA and SCL are set. Each IOExpanderChip owns six pins, numbered 0 to 5, on each
 * port passed to its constructor, and keeps a PinProperty per pin. SetPin, GetPin and GetPins read
 * and change those entries, while the matrix input and output lists and the state collections sit
 * alongside the pin table.
 */
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;

namespace Quaneno.QCode.Core
{
    public class IOExpanderManage
    {
        public bool Enable => SDA != null && SCL != null;

        public IoPin SDA { get; set; }
        public IoPin SCL { get; set; }

        /// <summary>
        /// Each chip spans two consecutive ports, 12 pins in all, and lists pin 5 of the first port
        /// plus pins 4 and 5 of the second in WithoutPullLowPins.
        /// </summary>
        public IOExpanderChip EXP0 { get; } = new IOExpanderChip(MicronPort.PORT8, MicronPort.PORT9)
        {
            WithoutPullLowPins = new List<IoPin> {
                new IoPin(MicronPort.PORT8, 5),
                new IoPin(MicronPort.PORT9, 4),
                new IoPin(MicronPort.PORT9, 5),
            }
        };

        public IOExpanderChip EXP1 { get; } = new IOExpanderChip(MicronPort.PORT10, MicronPort.PORT11)
        {
            WithoutPullLowPins = new List<IoPin> {
                new IoPin(MicronPort.PORT10, 5),
                new IoPin(MicronPort.PORT11, 4),
                new IoPin(MicronPort.PORT11, 5),
            }
        };

        public IOExpanderChip EXP2 { get; } = new IOExpanderChip(MicronPort.PORT12, MicronPort.PORT13)
        {
            WithoutPullLowPins = new List<IoPin> {
                new IoPin(MicronPort.PORT12, 5),
                new IoPin(MicronPort.PORT13, 4),
                new IoPin(MicronPort.PORT13, 5),
            }
        };

        public IOExpanderChip EXP3 { get; } = new IOExpanderChip(MicronPort.PORT14, MicronPort.PORT15)
        {
            WithoutPullLowPins = new List<IoPin> {
                new IoPin(MicronPort.PORT14, 5),
                new IoPin(MicronPort.PORT15, 4),
                new IoPin(MicronPort.PORT15, 5),
            }
        };
    }

    public class IOExpanderChip
    {
        public bool PowerOnTrigger { get; set; } = true;
        public bool Matrix_PowerOnTrigger { get; set; } = true;

        public int HW_PWM_FrameRate { get; set; } = 7810;

        internal Dictionary<IoPin, PinProperty> Pins { get; } = new Dictionary<IoPin, PinProperty>();

        public IList<IoPin> MatirxInputs { get; } = new List<IoPin>();
        public IList<IoPin> MatirxOutputs { get; } = new List<IoPin>();
        public StateCollection<InputState> InputState { get; } = new StateCollection<InputState>();
        public StateCollection<OutputState> OutputState { get; } = new StateCollection<OutputState>();

        public IOExpanderChip(params MicronPort[] ports)
        {
            // Example: ports PORT8 and PORT9 yield pins 0 to 5 on each, 12 entries in all, each
            // with a new PinProperty.
            foreach (var p in ports)
                for (byte s = 0; s < 6; s++)
                    Pins[new IoPin(p, s)] = new PinProperty();
        }

        public int ID { get; set; }
        public bool Enable { get; set; }

        public int Debounce { get; set; }
        public int Matrix_Debounce { get; set; }

        public bool Contains(IoPin pin)
        {
            return Pins.ContainsKey(pin);
        }

        /// <summary>
        /// Returns a new list of the keys on each call, so edits to it do not change the pin table.
        /// </summary>
        public IList<IoPin> IoPins => Pins.Keys.ToList();

        public IOPinUsedType GetPin(IoPin pin, out Dictionary<string, object> args)
        {
            // A pin outside this chip gives None and null arguments instead of throwing.
            if (Pins.ContainsKey(pin))
            {
                args = Pins[pin].Arguments;
                return Pins[pin].Value;
            }
            args = null;
            return IOPinUsedType.None;
        }

        public IList<IoPin> WithoutPullLowPins { get; set; }

        public bool SetPin(IoPin pin, IOPinUsedType value, bool isUnique = false)
        {
            // The requested usage must be fully covered by the pin's Capability bits; otherwise
            // nothing changes and false is returned.
            if (Pins.ContainsKey(pin) && (Pins[pin].Capability & value) == value)
            {
                Pins[pin].Value = value;
                if (isUnique)
                {
                    // With isUnique, any other pin already holding the same usage is reset to
                    // None, so that usage ends up on this pin alone.
                    foreach (var item in Pins)
                    {
                        var p = item.Value;
                        if (p.Value == value && p != Pins[pin])
                            p.Value = IOPinUsedType.None;
                    }
                }
                return true;
            }
            else
                return false;
        }

        public IList<IoPin> GetPins(params IOPinUsedType[] values)
        {
            var result = new List<IoPin>();
            foreach (var pair in Pins)
            {
                var p = pair.Value;
                // Only enabled pins count, and an empty values list returns an empty result.
                if (p.Enabled && values.Contains(p.Value))
                    result.Add(pair.Key);
            }
            return result;
        }

        /// <summary>
        /// True only when both lists have entries, so 2 inputs and 0 outputs give false.
        /// </summary>
        public bool Matrix => MatirxInputs.Count * MatirxOutputs.Count > 0;
    }
}
