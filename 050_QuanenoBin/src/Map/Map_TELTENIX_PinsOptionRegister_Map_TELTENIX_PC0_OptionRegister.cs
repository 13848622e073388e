/*
 * Places PC0 at bit 0 of addresses 2 and 8, sharing input-type bit 4 of address 5 with PC1 to PC3.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;

namespace Quaneno.Bin.Map
{
    internal partial class Map_TELTENIX_PinsOptionRegister
    {
        internal class Map_TELTENIX_PC0_OptionRegister : Abstract_Map_TELTENIX_PC_OptionRegister
        {
            protected override int ADDRESS_OFFSET { get; } = 0;
            protected override int INPUT_TYPE_OFFSET { get; } = 4;
        }
    }
}
