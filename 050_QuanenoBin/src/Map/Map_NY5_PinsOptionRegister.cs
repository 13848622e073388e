/*
 * Builds a fixed lookup from each NY5 pin to a Map_NY5_Port_OptionRegister, created with that
 * pin's address, so each pin gets its own register object.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using System.Collections.Generic;

namespace Quaneno.Bin.Map
{
    /// <summary>
    /// Uses the same PinType keys as the IxbeZo pin map, so a caller looks up a pin's register the
    /// same way whichever map it holds.
    /// </summary>
    internal class Map_NY5_PinsOptionRegister : Dictionary<Quaneno.Bin.Core.Options.PinType, Quaneno.Bin.Core.BaseOptionRegister>
    {
        /// <summary>
        /// Unlike the IxbeZo map, every pin here, PB1 included, uses the same register type, and
        /// no pin carries an extra mode bit.
        /// </summary>
        internal Map_NY5_PinsOptionRegister()
        {
            // Addresses run without a gap from 32 to 63, so address = 32 + 4 × port + pin. PH3,
            // with port H at index 7, gives 32 + 28 + 3 = 63. The range stays below addresses 64
            // to 72, which the chip-wide options use.
            this[PinType.PA0] = new Map_NY5_Port_OptionRegister(32);
            this[PinType.PA1] = new Map_NY5_Port_OptionRegister(33);
            this[PinType.PA2] = new Map_NY5_Port_OptionRegister(34);
            this[PinType.PA3] = new Map_NY5_Port_OptionRegister(35);
            this[PinType.PB0] = new Map_NY5_Port_OptionRegister(36);
            this[PinType.PB1] = new Map_NY5_Port_OptionRegister(37);
            this[PinType.PB2] = new Map_NY5_Port_OptionRegister(38);
            this[PinType.PB3] = new Map_NY5_Port_OptionRegister(39);
            this[PinType.PC0] = new Map_NY5_Port_OptionRegister(40);
            this[PinType.PC1] = new Map_NY5_Port_OptionRegister(41);
            this[PinType.PC2] = new Map_NY5_Port_OptionRegister(42);
            this[PinType.PC3] = new Map_NY5_Port_OptionRegister(43);
            this[PinType.PD0] = new Map_NY5_Port_OptionRegister(44);
            this[PinType.PD1] = new Map_NY5_Port_OptionRegister(45);
            this[PinType.PD2] = new Map_NY5_Port_OptionRegister(46);
            this[PinType.PD3] = new Map_NY5_Port_OptionRegister(47);
            this[PinType.PE0] = new Map_NY5_Port_OptionRegister(48);
            this[PinType.PE1] = new Map_NY5_Port_OptionRegister(49);
            this[PinType.PE2] = new Map_NY5_Port_OptionRegister(50);
            this[PinType.PE3] = new Map_NY5_Port_OptionRegister(51);
            this[PinType.PF0] = new Map_NY5_Port_OptionRegister(52);
            this[PinType.PF1] = new Map_NY5_Port_OptionRegister(53);
            this[PinType.PF2] = new Map_NY5_Port_OptionRegister(54);
            this[PinType.PF3] = new Map_NY5_Port_OptionRegister(55);
            // The sequence continues unbroken into PG0 at 56, whereas the IxbeZo map jumps to a
            // new base at this port.
            this[PinType.PG0] = new Map_NY5_Port_OptionRegister(56);
            this[PinType.PG1] = new Map_NY5_Port_OptionRegister(57);
            this[PinType.PG2] = new Map_NY5_Port_OptionRegister(58);
            this[PinType.PG3] = new Map_NY5_Port_OptionRegister(59);
            this[PinType.PH0] = new Map_NY5_Port_OptionRegister(60);
            this[PinType.PH1] = new Map_NY5_Port_OptionRegister(61);
            this[PinType.PH2] = new Map_NY5_Port_OptionRegister(62);
            this[PinType.PH3] = new Map_NY5_Port_OptionRegister(63);
        }
    }
}
