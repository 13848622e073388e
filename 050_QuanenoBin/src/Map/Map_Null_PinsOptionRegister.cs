/*
 * Declares a dictionary from PinType to BaseOptionRegister that adds no members.
 */
using System.Collections.Generic;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;

namespace Quaneno.Bin.Map
{
    class Map_Null_PinsOptionRegister : Dictionary<PinType, BaseOptionRegister>
    {
    }
}
