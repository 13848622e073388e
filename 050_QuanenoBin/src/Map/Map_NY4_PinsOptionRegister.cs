/*
 * Builds the NY4 pin-to-option-register table at construction, with one new register object per
 * pin.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using System.Collections.Generic;

namespace Quaneno.Bin.Map
{
    /// <summary>
    /// Maps each NY4 pin, PA2 to PB3, to its option register.
    /// </summary>
    internal class Map_NY4_PinsOptionRegister : Dictionary<PinType, BaseOptionRegister>
    {
        internal Map_NY4_PinsOptionRegister()
        {
            // The indexer adds or replaces, so a repeated pin would keep only its last register;
            // reading a pin that is not set here throws KeyNotFoundException.
            this[PinType.PA2] = new Map_NY4_PA2_OptionRegister();
            this[PinType.PA3] = new Map_NY4_PA3_OptionRegister();
            this[PinType.PB0] = new Map_NY4_PB0_OptionRegister();
            this[PinType.PB1] = new Map_NY4_PB1_OptionRegister();
            this[PinType.PB2] = new Map_NY4_PB2_OptionRegister();
            this[PinType.PB3] = new Map_NY4_PB3_OptionRegister();
        }
    }
}
