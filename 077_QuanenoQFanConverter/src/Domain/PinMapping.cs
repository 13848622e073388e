using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QFan.Converter
{
    /// <summary>
    /// Which chip pins drive the LEDs; the kind of mapping follows the colour scheme.
    /// </summary>
    public interface IPinMapping
    {
    }

    /// <summary>
    /// One pin per one-colour LED, in LED order.
    /// </summary>
    public class MonoPinMapping : IPinMapping
    {
        private readonly List<PinId> pins;

        public MonoPinMapping(IEnumerable<PinId> pins)
        {
            this.pins = new List<PinId>(pins);
        }

        public IEnumerable<PinId> Pins
        {
            get { return this.pins; }
        }
    }

    /// <summary>
    /// Three pins (red, green, blue) per colour LED, in LED order.
    /// </summary>
    public class ColorLedPinMapping : IPinMapping
    {
        private readonly List<RGBLed> pins = new List<RGBLed>();

        public void AddPins(PinId r, PinId g, PinId b)
        {
            this.pins.Add(new RGBLed() { R = r, G = g, B = b });
        }

        internal IEnumerable<RGBLed> Pins
        {
            get { return this.pins; }
        }
    }

    /// <summary>
    /// Addressable LED strings: each pin drives a string of LEDs, in the order added.
    /// </summary>
    public class LedStringPinMapping : IPinMapping
    {
        private readonly Dictionary<PinId, List<int>> leds = new Dictionary<PinId, List<int>>();

        /// <summary>
        /// LED numbers count from 1, as the project names the LEDs.
        /// </summary>
        public void Add(PinId pin, IEnumerable<int> ledNumbers)
        {
            if (!this.leds.ContainsKey(pin))
            {
                this.leds[pin] = new List<int>();
            }
            this.leds[pin].AddRange(ledNumbers);
        }

        public IEnumerable<PinId> Pins
        {
            get { return this.leds.Keys; }
        }

        /// <summary>
        /// The picture rows (LED numbers less one) of the string on the pin.
        /// </summary>
        public IEnumerable<int> GetLedIndexesOf(PinId pin)
        {
            List<int> numbers;
            return this.leds.TryGetValue(pin, out numbers) ? numbers.Select(n => n - 1) : Enumerable.Empty<int>();
        }
    }
}
