/*
 * Maps each pin type to its own option register set, adding nothing beyond the dictionary.
 */
using System.Collections.Generic;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;

namespace Quaneno.Bin.Map
{
    internal class Map_NXP_PinsOptionRegister : Dictionary<PinType, BaseOptionRegister>
    {
    }
}
