/*
 * Places PB4 at bit 4 of addresses 1 and 8; input-type bit 3 of address 5 is shared with PB5 to
 * PB7.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;

namespace Quaneno.Bin.Map
{
    internal partial class Map_TELTENIX_PinsOptionRegister
    {
        internal class Map_TELTENIX_PB4_OptionRegister : Abstract_Map_TELTENIX_PB_OptionRegister
        {
            protected override int ADDRESS_OFFSET { get; } = 4;
            protected override int INPUT_TYPE_OFFSET { get; } = 3;
        }
    }
}
