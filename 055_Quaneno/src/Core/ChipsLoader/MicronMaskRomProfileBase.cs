/*
 * Holds the shared state of micron-type mask ROM profiles. Family and series are fixed at
 * construction, and the loader sets the bus widths and reserved ROM range. The loader also fills
 * the pin and function lists through AddPin and AddFunction, while each subclass decides how a pin
 * is built.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.Core.ChipsLoader
{
    internal abstract class MicronMaskRomProfileBase : IMaskRomProfile
    {
        internal abstract MicronPin CreatePin(MicronPort port, int feet);

        readonly List<MicronPin> pins = new List<MicronPin>();
        readonly List<HardwareFunction> functions = new List<HardwareFunction>();
        protected MicronMaskRomProfileBase(ChipFamily family, ChipSeries series)
        {
            // -1 marks a value the XML did not set; RamBusWidth gets no such default and stays 0.
            ReservedRomEndAddress = -1;
            ReservedRomStartAddress = -1;
            RomBusWidth = -1;
            Family = family;
            Series = series;
        }

        public ChipFamily Family { get; private set; }
        public ChipSeries Series { get; private set; }
        public int RomBusWidth { get; internal set; }
        public int RamBusWidth { get; internal set; }
        public int ReservedRomStartAddress { get; internal set; }
        public int ReservedRomEndAddress { get; internal set; }

        public bool Supports(HardwareFunction function)
        {
            return functions.Contains(function);
        }

        internal void AddFunction(HardwareFunction function)
        {
            // Duplicates are kept, and Supports only checks whether a function is present.
            functions.Add(function);
        }

        internal void AddPin(MicronPin pin)
        {
            pins.Add(pin);
        }

        /// <summary>
        /// ToArray returns a new array, so callers cannot change the profile's list through it.
        /// </summary>
        internal MicronPin[] Pins { get { return pins.ToArray(); } }
    }
}
