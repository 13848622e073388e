/*
 * Places PB0 at bit 0 of addresses 1 and 8, sharing input-type bit 2 of address 5 with PB1 to PB3.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;

namespace Quaneno.Bin.Map
{
    internal partial class Map_TELTENIX_PinsOptionRegister
    {
        internal class Map_TELTENIX_PB0_OptionRegister : Abstract_Map_TELTENIX_PB_OptionRegister
        {
            protected override int ADDRESS_OFFSET { get; } = 0;
            protected override int INPUT_TYPE_OFFSET { get; } = 2;
        }
    }
}
