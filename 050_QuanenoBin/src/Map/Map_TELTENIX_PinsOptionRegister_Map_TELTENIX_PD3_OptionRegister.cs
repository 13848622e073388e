/*
 * Places PD3 at bit 3 of addresses 3 and 8; its input type is bit 6 of address 5, shared with PD0
 * to PD2.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;

namespace Quaneno.Bin.Map
{
    internal partial class Map_TELTENIX_PinsOptionRegister
    {
        internal class Map_TELTENIX_PD3_OptionRegister : Abstract_Map_TELTENIX_PD_OptionRegister
        {
            protected override int ADDRESS_OFFSET { get; } = 3;
            protected override int INPUT_TYPE_OFFSET { get; } = 6;
        }
    }
}
