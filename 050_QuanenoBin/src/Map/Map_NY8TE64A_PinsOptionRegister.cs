/*
 * Builds the NY8TE64A pin-option map from the NY8T map, replacing only PA4 with a register whose
 * SUPPORT_ULTRA_SINK is true, so PA4 gains the two-bit sink options.
 */
using System;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
namespace Quaneno.Bin.Map
{
    internal class Map_NY8TE64A_PinsOptionRegister : Map_NY8T_PinsOptionRegister
    {
        internal Map_NY8TE64A_PinsOptionRegister()
        {
            this[PinType.PA4] = new Map_NY8TE64A_PA4_OptionRegister();
        }

        internal class Map_NY8TE64A_PA4_OptionRegister : Map_NY8T_PinsOptionRegister.Map_NY8T_PA4_OptionRegister
        {
            protected override Boolean SUPPORT_ULTRA_SINK => true;
        }
    }
}
