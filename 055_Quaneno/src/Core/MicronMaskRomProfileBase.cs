using System;
using System.Collections.Generic;

namespace Quaneno.Core
{
    /// <summary>
    /// Chip profile for micron families: bus widths, reserved ROM range, functions, bugs and pins.
    /// The loader fills it only through the internal members.
    /// </summary>
    internal class MicronMaskRomProfileBase : IMaskRomProfile
    {
        private readonly List<HardwareBug> _bugList = new List<HardwareBug>();
        private readonly List<HardwareFunction> _functions = new List<HardwareFunction>();
        private readonly MicronPin _micronPin;
        public readonly List<MicronPin> Pins = new List<MicronPin>();

        internal MicronMaskRomProfileBase(ChipFamily family, MicronPin micronPin)
        {
            // -1 marks "not given" for the reserved range and the ROM bus width. RamBusWidth and
            // OcdStartAddressInByte default to 0 instead.
            ReservedRomEndAddress = -1;
            ReservedRomStartAddress = -1;
            RomBusWidth = -1;
            Family = family;
            _micronPin = micronPin;
        }

        /// <summary>
        ///     The chip family of this profile.
        /// </summary>
        public ChipFamily Family { get; }

        /// <summary>
        ///     The bus width of the ROM.
        /// </summary>
        public int RomBusWidth { get; internal set; }

        /// <summary>
        ///     The bus width of the RAM.
        /// </summary>
        public int RamBusWidth { get; internal set; }

        /// <summary>
        ///     Start address of the reserved ROM area.
        /// </summary>
        public int ReservedRomStartAddress { get; internal set; }

        /// <summary>
        ///     End address of the reserved ROM area.
        /// </summary>
        public int ReservedRomEndAddress { get; internal set; }

        /// <summary>
        ///     Address in ROM where the OCD section starts.
        /// </summary>
        public int OcdStartAddressInByte { get; internal set; }

        /// <summary>
        ///     Determines whether this micron has specified bug set.
        /// </summary>
        public bool ContainsBug(HardwareBug bug)
        {
            return _bugList.Contains(bug);
        }

        public bool Supports(HardwareFunction function)
        {
            return _functions.Contains(function);
        }

        internal void AddFunction(HardwareFunction function)
        {
            _functions.Add(function);
        }

        internal void AddHardwareBug(HardwareBug bug)
        {
            // Duplicates are kept; ContainsBug and Supports only test whether an item is present.
            _bugList.Add(bug);
        }

        internal void AddPin(MicronPin pin)
        {
            Pins.Add(pin);
        }

        internal MicronPin CreatePin(MicronPort port, int feet)
        {
            // Fails with a null reference if the profile was built without a prototype pin.
            var pin = (MicronPin)_micronPin.Clone();
            pin.Feet = feet;
            pin.Port = port;
            return pin;
        }
    }
}
