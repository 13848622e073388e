using System.Collections.Generic;
using System.Linq;
using Quaneno.QFan.Wpf.Service;

namespace Quaneno.QFan.Wpf.Core
{
    /// <summary>
    /// What each pin of the chip is used for: the LEDs it drives, the motor detection or the
    /// receiver. A pin with no use is free.
    /// </summary>
    public class IOPinManager
    {
        private readonly Dictionary<ChipPin, List<LEDNO>> used = new Dictionary<ChipPin, List<LEDNO>>();

        private IOPinManager(ChipBody chip)
        {
            if (chip?.MicronMaskRom != null)
            {
                foreach (var pin in chip.MicronMaskRom.Pins)
                {
                    used[new ChipPin(pin.Port, pin.Feet)] = new List<LEDNO>();
                }
            }
        }

        /// <summary>
        /// The pins of a newly chosen chip; a pin the old chip has too keeps its uses.
        /// </summary>
        public static IOPinManager Create(ChipBody chip, IOPinManager old)
        {
            var manager = new IOPinManager(chip);
            if (old != null)
            {
                foreach (var pin in old.used.Keys.Where(manager.ContainsPin))
                {
                    manager.used[pin].AddRange(old.used[pin]);
                }
            }
            return manager;
        }

        /// <summary>
        /// The pins of the chip (a new list on each read).
        /// </summary>
        public List<ChipPin> Pins => used.Keys.ToList();

        public int PinCount => used.Count;

        public bool ContainsPin(ChipPin pin)
        {
            return pin != null && used.ContainsKey(pin);
        }

        /// <summary>
        /// The uses of the pin (a copy); none for a pin the chip does not have.
        /// </summary>
        public List<LEDNO> GetPinUsed(ChipPin pin)
        {
            return ContainsPin(pin) ? new List<LEDNO>(used[pin]) : new List<LEDNO>();
        }

        /// <summary>
        /// The first pin that has the use.
        /// </summary>
        public bool GetPinByUsed(LEDNO use, out ChipPin pin)
        {
            pin = used.FirstOrDefault(p => p.Value.Contains(use)).Key;
            return pin != null;
        }

        /// <summary>
        /// Any pin of the chip can take any use.
        /// </summary>
        public bool GetPinAvailable(ChipPin pin, LEDNO use)
        {
            return ContainsPin(pin);
        }

        /// <summary>
        /// Replaces the uses of the pin; null leaves it free.
        /// </summary>
        public void SetPinUsed(ChipPin pin, IEnumerable<LEDNO> uses)
        {
            if (!ContainsPin(pin)) return;
            used[pin] = uses == null ? new List<LEDNO>() : uses.Where(u => u != LEDNO.None).ToList();
        }

        /// <summary>
        /// Gives the pin this one use and takes the use from every other pin.
        /// </summary>
        public void SetPinUniqueUsed(ChipPin pin, LEDNO use)
        {
            if (!ContainsPin(pin)) return;
            if (use != LEDNO.None)
            {
                foreach (var list in used.Values)
                {
                    list.Remove(use);
                }
            }
            used[pin] = use == LEDNO.None ? new List<LEDNO>() : new List<LEDNO> { use };
        }
    }
}
