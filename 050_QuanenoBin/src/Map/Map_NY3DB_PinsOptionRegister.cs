/*
 * Maps each of the five NY3DB pins (OKY1, OKY2, IO1, IO2, IO3) to its own option register object,
 * so callers select a pin's option table by PinType through ordinary dictionary lookup.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using System.Collections.Generic;

namespace Quaneno.Bin.Map
{
    internal class Map_NY3DB_PinsOptionRegister : Dictionary<PinType, BaseOptionRegister>
    {
        internal Map_NY3DB_PinsOptionRegister()
        {
            this[PinType.OKY1] = new Map_NY3DB_OKY1_OptionRegister();
            this[PinType.OKY2] = new Map_NY3DB_OKY2_OptionRegister();
            this[PinType.IO1] = new Map_NY3DB_IO1_OptionRegister();
            this[PinType.IO2] = new Map_NY3DB_IO2_OptionRegister();
            this[PinType.IO3] = new Map_NY3DB_IO3_OptionRegister();
        }
    }
}
